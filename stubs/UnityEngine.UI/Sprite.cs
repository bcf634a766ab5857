// Stand-in for UnityEngine's Sprite (Unity is not here): a named picture the UI shows, with its texture and area.
namespace UnityEngine
{
    public partial class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
}

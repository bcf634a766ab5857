// Stand-in for UnityEngine's CanvasGroup, Canvas and RectTransformUtility (Unity is not here):
// groups fade, block and disable their children's UI; an overlay canvas maps screen pixels to world units.
namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        // Host helper: the alpha a player sees on this object, the product of the enabled groups above it.
        public static float GetInheritedAlpha(GameObject go)
        {
            float a = 1f;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    a *= g.alpha;
                    if (g.ignoreParentGroups) return a;
                }
            }
            return a;
        }

        // Whether the groups above the object let it be used (interactable) or hit by the pointer (blocksRaycasts).
        public static bool AllowsInteraction(GameObject go, bool raycasts = false)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!(raycasts ? g.blocksRaycasts : g.interactable)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class Canvas : Behaviour
    {
        public int sortingOrder;
        // Null: a screen-space overlay canvas, whose world units are screen pixels.
        public Camera worldCamera;
    }

    public static partial class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            if (cam == null)
            {
                Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
                localPoint = new Vector2(local.x, local.y);
                return true;
            }
            Ray ray = cam.ScreenPointToRay(screenPoint);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (plane.Raycast(ray, out float dist))
            {
                Vector3 local = rect.InverseTransformPoint(ray.GetPoint(dist));
                localPoint = new Vector2(local.x, local.y);
                return true;
            }
            localPoint = Vector2.zero;
            return false;
        }
    }
}

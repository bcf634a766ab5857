// Stand-in for the UISliderSelector package's Item (the package is not here): one entry of a slider
// selector, a label the selector shows.
namespace UISliderSelector
{
    [System.Serializable]
    public partial class Item
    {
        public string text;
    }
}

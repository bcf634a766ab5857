// Stand-in for the Mixed Reality Toolkit's on-screen keyboard (MRTK is not here): a pad player picks its
// keys; they type into its InputField. Host: `NonNativeKeyboard.Instance.AppendValue("text")` types as
// its keys would ('\b' erases one character).
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Microsoft.MixedReality.Toolkit.Experimental.UI
{
    public partial class NonNativeKeyboard : MonoBehaviour
    {
        static NonNativeKeyboard s_Instance;
        static NonNativeKeyboard() { Engine.OnReset += () => s_Instance = null; }

        // Set in Awake; found even while its object is still inactive, as the game asks before showing it.
        public static NonNativeKeyboard Instance
        {
            get
            {
                if (s_Instance == null) s_Instance = FindObjectOfType<NonNativeKeyboard>(true);
                return s_Instance;
            }
        }

        public TMP_InputField InputField;
        public GameObject firstSelected;

        void Awake() { s_Instance = this; }

        // Gives the pad's selection back to the keyboard's first key.
        public void RefreshSelection()
        {
            var es = EventSystem.current;
            if (es != null && firstSelected != null) es.SetSelectedGameObject(firstSelected);
        }

        public void AppendValue(string value)
        {
            if (InputField == null || !isActiveAndEnabled || !InputField.interactable) return;
            foreach (char c in value)
            {
                string t = InputField.text;
                InputField.text = c == '\b' ? (t.Length > 0 ? t.Substring(0, t.Length - 1) : t) : t + c;
            }
        }
    }
}

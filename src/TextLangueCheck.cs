/*
 * Translates one TextMeshPro label. Its authored text is the dictionary key, and the label shows
 * the entry at GameManager's language index. Update polls that index each frame and re-translates
 * when it changes. Text that is not a key is left as authored.
 */
using TMPro;
using UnityEngine;

public class TextLangueCheck : MonoBehaviour
{
    public TextMeshProUGUI TextToReplace;
    private string textStart;
    private GameManager gM;
    private int IndexLangue;
    void Start()
    {
        // The original text is kept as the key because the label's own text is overwritten by the
        // translation.
        textStart = TextToReplace.text;
        gM = GameManager.Instance;
        IndexLangue = gM.indexLangue;
        ChangeLanguageText();
    }

    private void ChangeLanguageText()
    {
        if (LangueDictionnary.WordsDictionnary.ContainsKey(textStart)==true)
        {
            TextToReplace.text = LangueDictionnary.WordsDictionnary[textStart][IndexLangue];
        }
    }

    private void Update()
    {
        if(IndexLangue!= gM.indexLangue) // If Language change we update the text
        {
            IndexLangue = gM.indexLangue;
            ChangeLanguageText();
        }
    }

    /// <summary>
    /// Swaps in a new key at runtime. Later language changes then translate this text instead of
    /// the authored one. An unknown key is logged, and the label and stored key are left unchanged.
    /// </summary>
    public void ForceCheck(string runtimeText)
    {
        if (LangueDictionnary.WordsDictionnary.ContainsKey(runtimeText) == true)
        {  
            TextToReplace.text = LangueDictionnary.WordsDictionnary[runtimeText][IndexLangue];
            textStart = runtimeText;
        }
        else
        {
            Debug.LogError(runtimeText);
        }
    }
}

/*
 * Translates every option of a TMP dropdown the same way as a single label. Each option's authored
 * text is recorded at Start as its key. All options are re-translated whenever GameManager's
 * language index changes.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TextLangueCheckDropdown : MonoBehaviour
{
    public TMP_Dropdown TextToReplace;
    /// <summary>
    /// Keys are stored by option position, so options must not be added, removed or reordered after
    /// Start.
    /// </summary>
    private List<string> textsStart = new List<string>();
    private GameManager gM;
    private int IndexLangue;
    void Start()
    {
        foreach (TMP_Dropdown.OptionData option in TextToReplace.options)
        {
            textsStart.Add(option.text);
        }
        
        gM = GameManager.Instance;
        IndexLangue = gM.indexLangue;
        ChangeLanguageText();
    }

    private void ChangeLanguageText()
    {
        int optionIndex = 0;
        foreach (TMP_Dropdown.OptionData option in TextToReplace.options)
        {
           
            // Matches an option to its key by position. An option with no matching key keeps its
            // current text.
            if (LangueDictionnary.WordsDictionnary.ContainsKey(textsStart[optionIndex]) == true)
            {
                option.text = LangueDictionnary.WordsDictionnary[textsStart[optionIndex]][IndexLangue];
            }
            optionIndex++;
        }

        // Without this call the dropdown's caption keeps showing the old text for the selected
        // option until the selection changes.
        TextToReplace.RefreshShownValue();

    }

    private void Update()
    {
        if (IndexLangue != gM.indexLangue) // If Language change we update the text
        {
            IndexLangue = gM.indexLangue;
            ChangeLanguageText();
        }
    }

}

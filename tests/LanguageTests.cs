/*
 * Switches the menu language through the Language dropdown and checks that visible texts, the
 * quality dropdown's options and the tutorial texts follow it. This includes a label that appears
 * later and a change made by writing GameManager.indexLangue directly. The last test checks that
 * each dictionary entry holds one translation per dropdown language.
 */
using TMPro;
using Xunit;

public class LanguageTests : Play
{
    [Fact]
    public void Languages()
    {
        Run("wait 1", "click Options", "select Language 1");
        string french = Screen();
        Assert.Contains("text: Jouer", french);
        Assert.Contains("text: Qualité", french);
        Assert.Contains("text: Langue", french);
        Assert.Contains("text: Retour", french);
        Assert.Contains("text: Élevé", french); // the quality dropdown's caption
        Assert.Contains("text: Français", french); // a text the dictionary does not hold stays as it is
        Assert.DoesNotContain("text: Play", french);
        var quality = Find("Quality").GetComponent<TMP_Dropdown>();
        // Option 2 of the quality dropdown is translated in place: Bas in French here, and Low
        // again after switching back to English.
        Assert.Equal("Bas", quality.options[2].text);

        Run("select Language 0");
        string english = Screen();
        Assert.Contains("text: Play", english);
        Assert.Contains("text: High", english);
        Assert.Equal("Low", quality.options[2].text);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TutorialTextsAreTranslatedAndFollowALaterChange()
    {
        Run("wait 1", "click Options", "select Language 2", "click Return", "click Play", "wait 1");
        Assert.Contains("text: Schreiben Sie Ihre Nachricht", Screen());

        GameManager.Instance.indexLangue = 4;
        Run("frames 1");
        Assert.Contains("text: Напишите ваше сообщение", Screen());
    }

    [Fact]
    public void AHiddenLabelShowsInTheCurrentLanguageWhenItAppears()
    {
        Run("wait 1", "click Options", "select Language 3", "click Return", "controller joystick", "frames 1");
        Assert.Contains("text: Utiliza <sprite name=LeftButtonPress> para transformar", Screen());
    }

    [Fact]
    public void EveryTextHasOneTranslationPerLanguage()
    {
        // The Language dropdown's option count is taken as the number of languages, so adding a
        // language there without extending every entry fails this test.
        int languages = Find("Language").GetComponent<TMP_Dropdown>().options.Count;
        foreach (var entry in LangueDictionnary.WordsDictionnary)
            Assert.True(entry.Value.Count == languages, entry.Key + " has " + entry.Value.Count);
    }
}

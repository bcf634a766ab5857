/*
 * Checks that ints and strings saved under a key come back after a new boot on the same device,
 * that a newer value replaces an older one, and that a missing key reads -1 or an empty string.
 * Booting another device starts from empty saves.
 */
using Xunit;

public class SavingTests : Play
{
    static SaveManager Save => SaveManager.Instance;

    [Fact]
    public void SavingKeepsIntsAndStringsAcrossRuns()
    {
        Save.SaveInt("BestGate", 3);
        Save.SaveString("LastPlane", "Dart");
        Boot("device1");
        Assert.Equal(3, Save.LoadInt("BestGate"));
        Assert.Equal("Dart", Save.LoadString("LastPlane"));

        // A new value replaces the old one, also after the next run.
        Save.SaveInt("BestGate", 0);
        Save.SaveString("LastPlane", "");
        Boot("device1");
        Assert.Equal(0, Save.LoadInt("BestGate"));
        Assert.Equal("", Save.LoadString("LastPlane"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void AMissingKeyReadsMinusOneOrEmpty()
    {
        // A missing int reads -1, so a saved 0 can be told apart from no save; a missing string
        // reads "", the same as a saved empty string.
        Assert.Equal(-1, Save.LoadInt("NeverSaved"));
        Assert.Equal("", Save.LoadString("NeverSaved"));

        // Another device keeps its own saves.
        Save.SaveInt("BestGate", 3);
        Save.SaveString("LastPlane", "Dart");
        // After booting device2, the keys saved just before read as missing.
        Boot("device2");
        Assert.Equal(-1, Save.LoadInt("BestGate"));
        Assert.Equal("", Save.LoadString("LastPlane"));
    }
}

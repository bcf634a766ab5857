/*
 * Wraps PlayerPrefs with int and string accessors, and each save is written to disk at once.
 * Loading an absent key returns -1 or an empty string, so a stored -1 reads the same as no entry.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance { get; private set; }
    
    void Awake()
    {
        Instance = this;
    }

    public void SaveInt(string intName, int theInt)
    {
        PlayerPrefs.SetInt(intName, theInt);
        PlayerPrefs.Save();
    }

    public void SaveString(string stringName, string theString)
    {
        PlayerPrefs.SetString(stringName, theString);
        PlayerPrefs.Save();
    }

    public int LoadInt(string intName)
    {        
        if (!PlayerPrefs.HasKey(intName))
            return -1;

        return PlayerPrefs.GetInt(intName);
    }


    public string LoadString(string stringName)
    {
        if (!PlayerPrefs.HasKey(stringName))
            return "";

        return PlayerPrefs.GetString(stringName);
    }

}

/*
 * Counts app sessions in PlayerPrefs. Each constructed SessionCounter adds one to the stored
 * index, saves it, and becomes Instance.
 */
using UnityEngine;

public class SessionCounter
{

    public static SessionCounter Instance;
    /// <summary>
    /// Reads PlayerPrefs on every access, and the setter discards any value given to it.
    /// </summary>
    public int CurrentSessionIndex { get => PlayerPrefs.GetInt(SessionIndexKey); private set { } }

    const string SessionIndexKey = "SessionIndexKey";

    public SessionCounter()
    {
        int newIndex = PlayerPrefs.GetInt(SessionIndexKey, 0) + 1;
        PlayerPrefs.SetInt(SessionIndexKey, newIndex);
        PlayerPrefs.Save();
        Debug.Log("SessionCounter: " + newIndex);
        Instance = this;
    }
}

/*
 * Stores and reads named strings through PlayerPrefs, flushing to disk after every write.
 */
using UnityEngine;

public class GameSaveData : Singleton<GameSaveData> {

	public GameSaveData() {}

    public void Save<T> (string name, T data) {
        PlayerPrefs.SetString(name, string.Empty);
        PlayerPrefs.Save();
    }

    public void Save (string name, string data) {
        PlayerPrefs.SetString(name, data);
        PlayerPrefs.Save();
    }

    public string Load (string name) {
        return PlayerPrefs.GetString(name);
    }

    /// <summary>
    /// Load returns an empty string for a missing key, so use this to tell an absent key from an
    /// empty value.
    /// </summary>
    public bool Exist (string name) {
        return PlayerPrefs.HasKey(name);
    }

}

// Stand-ins for two prefs plug-ins, both kept through PlayerPrefs: PlayerPrefsX, the array helper,
// and SPlayerPrefs, the game's prefs wrapper.
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX {
	public static int[] GetIntArray (string key) {
		string s = PlayerPrefs.GetString(key);
		return s == "" ? new int[0] : s.Split(',').Select(int.Parse).ToArray();
	}

	public static void SetIntArray (string key, int[] value) => PlayerPrefs.SetString(key, string.Join(",", value));
}

public static class SPlayerPrefs {
	public static int GetInt (string key) => PlayerPrefs.GetInt(key);
	public static void SetInt (string key, int value) => PlayerPrefs.SetInt(key, value);
}

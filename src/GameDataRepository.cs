using UnityEngine;

/// <summary>
/// Reads and writes PlayerPrefs keyed by the name of an enum value; a missing key reads 0 or
/// false.
/// </summary>
public class GameDataRepository<T>
{
    public static int GetInt(T key)
    {
        return PlayerPrefs.GetInt(key.ToString());
    }

    public static void SaveInt(T key, int value)
    {
        PlayerPrefs.SetInt(key.ToString(), value);
    }

    public static float GetFloat(T key)
    {
        return PlayerPrefs.GetFloat(key.ToString());
    }

    public static void SaveFloat(T key, float value)
    {
        PlayerPrefs.SetFloat(key.ToString(), value);
    }

    public static bool GetBool(T key)
    {
        return GetInt(key) != 0;
    }

    public static void SaveBool(T key, bool value)
    {
        SaveInt(key, value ? 1 : 0);
    }
}

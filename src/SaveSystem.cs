/*
 * Saves and loads three JSON records (player, level and options), each in its own file under
 * Application.persistentDataPath. Saving builds a fresh snapshot object and overwrites the file.
 * Loading returns null when the file is missing and otherwise fills an object through ReadData.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

public static class SaveSystem
{
    public static void SavePlayer(PlayerStats playerStats, bool canContinue)
    {
        string path = Application.persistentDataPath + "/player.asfh";

        PlayerData data = new PlayerData(playerStats, canContinue);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static void SaveLevel()
    {
        string path = Application.persistentDataPath + "/level.asfh";

        LevelData data = new LevelData();

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static void SaveOptions()
    {
        string path = Application.persistentDataPath + "/options.asfh";

        OptionData data = new OptionData(); 

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static PlayerData LoadPlayer()
    {
        string path = Application.persistentDataPath + "/player.asfh";

        if (File.Exists(path))
        {
            return ReadData<PlayerData>(path);
        }
        return null;
    }

    public static LevelData LoadLevel()
    {
        string path = Application.persistentDataPath + "/level.asfh";

        if (File.Exists(path))
        {
            return ReadData<LevelData>(path);
        }
        return null;
    }

    public static OptionData LoadOptions()
    {
        string path = Application.persistentDataPath + "/options.asfh";

        if (File.Exists(path))
        {
            return ReadData<OptionData>(path);
        }
        return null;
    }

    private static T ReadData<T>(string path) where T : class
    {
        try
        {
            // The object is created without running its constructor, because each data constructor
            // reads live game state; the JSON then overwrites its fields. An ArgumentException
            // from the parse returns null, the same as a missing file.
            T data = (T)FormatterServices.GetUninitializedObject(typeof(T));
            JsonUtility.FromJsonOverwrite(File.ReadAllText(path), data);
            return data;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }
}

/*
 * Keeps game values as strings in an in-memory dictionary and persists them through LoopWrapper as
 * one flat text. Callers fill the dictionary with the typed setters, then call SaveGame, which
 * serializes it as key=value pairs joined by ';'. LoadGame reads that text back and swaps in a
 * rebuilt dictionary, and the typed getters parse each value on read. SaveGame and LoadGame both
 * return -1 without touching storage when LoopWrapper reports the save system as not initialized;
 * otherwise they pass on LoopWrapper's own result code.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GartaNix;
using System;

public class SaveMgr : Singleton<SaveMgr>
{
    /// <summary>
    /// Shared state for every method here: the setters write it, SaveGame reads it and LoadGame
    /// replaces it, so nothing reaches storage until SaveGame runs.
    /// </summary>
    private Dictionary<string, string> saveDict = new Dictionary<string, string>();
    private string fileName = "badass.sav";

    public int SaveGame()
    {
        if (Singleton<LoopWrapper>.Instance.IsSaveGameInit())
        {
            return Singleton<LoopWrapper>.Instance.Save(fileName, ConvertDictToString(saveDict));
        }
        else
        {
            return -1;
        }
    }

    string ConvertDictToString(Dictionary<string, string> dict)
    {
        string result = string.Empty;
        if (dict != null)
        {
            // Example: entries lvl→"3" and name→"a" become "lvl=3;name=a", in the dictionary's
            // enumeration order; an empty dictionary gives an empty string.
            result = string.Join(";", dict.Select(m => m.Key + "=" + m.Value).ToArray());
        }
        return result;
    }

    /// <summary>
    /// Adds the key or overwrites its old value, storing the text form that GetInt later parses
    /// back.
    /// </summary>
    public void SaveInt(string key, int value)
    {
        if(saveDict != null)
        {
            if (saveDict.ContainsKey(key))
            {
                saveDict[key] = value.ToString();
            }
            else
            {
                saveDict.Add(key, value.ToString());
            }
        }
    }

    public void SaveString(string key, string value)
    {
        if(saveDict != null)
        {
            if (saveDict.ContainsKey(key))
            {
                saveDict[key] = value;
            }
            else
            {
                saveDict.Add(key, value);
            }
        }
    }

    public void SaveFloat(string key, float value)
    {
        if (saveDict != null)
        {
            if (saveDict.ContainsKey(key))
            {
                saveDict[key] = value.ToString();
            }
            else
            {
                saveDict.Add(key, value.ToString());
            }
        }
    }

    public int LoadGame()
    {
        string loadValue = string.Empty;
        int result = 0;
        if (Singleton<LoopWrapper>.Instance.IsSaveGameInit())
        {
            result = Singleton<LoopWrapper>.Instance.Load(fileName, out loadValue);
            // Only a result of 0 replaces the dictionary; any other code keeps the in-memory
            // values unchanged.
            if(result == 0)
            {
                // The replacement is wholesale, so keys set in memory but absent from the loaded
                // text are lost.
                saveDict = ConvertStringToDict(loadValue);
            }
        }
        else
        {
            result = -1;
        }
        return result;
    }

    Dictionary<string, string> ConvertStringToDict(string value)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        // An empty text yields an empty dictionary.
        if(value.Length > 0)
        {
            char[] charSeparators = new char[] { ';' };
            // TrimEnd drops trailing ';' so the split has no empty last entry, e.g. "a=1;b=2;"
            // gives ["a=1", "b=2"].
            string[] dict = value.TrimEnd(charSeparators).Split(charSeparators);
            foreach (string component in dict)
            {
                char[] separators = new char[] { '=' };
                string[] content = component.Split(separators);
                // content[0] is the key and content[1] the value; a key that appears twice in the
                // text makes Add throw.
                result.Add(content[0], content[1]);
            }
        }
        return result;
    }

    public int GetInt(string key)
    {
        if(saveDict != null)
        {
            if (saveDict.ContainsKey(key))
            {
                int v = int.Parse(saveDict[key]);
                return v;
            }
        }
        // A missing key returns -1, which reads the same as a stored -1.
        return -1;
    }

    public string GetString(string key)
    {
        if(saveDict != null)
        {
            if (saveDict.ContainsKey(key))
            {
                return saveDict[key];
            }
        }
        return string.Empty;
    }

    public float GetFloat(string key)
    {
        if(saveDict != null)
        {
            if (saveDict.ContainsKey(key))
            {
                float v = float.Parse(saveDict[key]);
                return v;
            }
        }
        return -1;
    }

    /// <summary>
    /// Only the in-memory values are cleared; the stored file keeps its contents until the next
    /// SaveGame.
    /// </summary>
    public void ClearSaveFile()
    {
        if(saveDict != null)
        {
            saveDict.Clear();
        }
    }
}

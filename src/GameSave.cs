/*
 * Persists a GameSaveFile with BinaryFormatter to game_data.sav under
 * Application.persistentDataPath. Save overwrites the whole file. Load reads it back through a
 * binder that accepts only GameSaveFile, primitives, strings, arrays of these, and
 * System.Collections.Generic types from the core library whose type arguments pass the same test.
 * DeleteSavedData replaces the file with a fresh default save instead of removing it.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GameSave : MonoBehaviour
{
    public bool FileExsist()
    {
        if (File.Exists(Application.persistentDataPath + "/game_data.sav"))
        {
            return true;
        }
        return false;
    }
    public void Save(GameSaveFile saveFile)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // FileMode.Create truncates any existing file, so each save replaces the previous one
        // entirely.
        FileStream file = new FileStream(Application.persistentDataPath + "/game_data.sav",FileMode.Create);
        bf.Serialize(file, saveFile);
        file.Close();
    }
    
    public GameSaveFile Load()
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveFileBinder();
        using FileStream file = File.Open(Application.persistentDataPath + "/game_data.sav", FileMode.Open);
        GameSaveFile gsf = bf.Deserialize(file) as GameSaveFile;
        file.Close();
        return gsf;
    }

    public void DeleteSavedData()
    {
        // The file still exists afterwards, so FileExsist stays true and the next load gets
        // default values with CheckpointID -1.
        Save(new GameSaveFile());
    }

    private sealed class SaveFileBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            // Any other type makes deserialization fail with a SerializationException, which Load
            // does not catch.
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }

        private static bool IsAllowed(System.Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type == typeof(GameSaveFile) || type.IsPrimitive || type == typeof(string))
            {
                return true;
            }
            // For example, List<int> and Dictionary<int, bool> pass because their arguments are
            // primitive; a generic type from another namespace or assembly fails.
            if (!type.IsGenericType || type.Assembly != typeof(object).Assembly
                || type.Namespace != "System.Collections.Generic")
            {
                return false;
            }
            foreach (System.Type arg in type.GetGenericArguments())
            {
                if (!IsAllowed(arg))
                {
                    return false;
                }
            }
            return true;
        }
    }
}

[System.Serializable]
public class GameSaveFile
{
    public string currentLevel = string.Empty;
    public int CheckpointID = -1;
    public int LevelID = -1;
    public List<int> CollectedItems = new List<int>();
    public List<int> OwnedItems = new List<int>();
    public List<int> Plots = new List<int>();
    public List<int> Objectives = new List<int>();
    public List<string> SideObjectives = new List<string>();
    public List<int> TalkedWithNPC = new List<int>();
    public Dictionary<int, bool> ToggleObjectsState = new Dictionary<int, bool>();
    public bool endGame;
    public bool EyeMaskOwned;
    public bool gameIsEnd;
}

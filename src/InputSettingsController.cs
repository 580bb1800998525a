/*
 * Reads and writes key-binding lists as XML files under Application.persistentDataPath: one
 * default file and one current file. Each list of Entry name/value pairs is wrapped in
 * PublicInputSettings for XmlSerializer. Saving overwrites the file in UTF-8, and loading returns
 * the wrapped list. GetCurrentKeys returns null when no current file exists, while GetDefaultKeys
 * opens its file unconditionally.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class InputSettingsController
{
    /// <summary>
    /// Both paths begin with a slash because they are appended directly to persistentDataPath.
    /// </summary>
    private string settingsFilePath = "/inputSettings.xml";
    private string settingsDefaultFilePath = "/inputSettings_default.xml";

    public InputSettingsController()
    {
    }

    public bool FileDefaultInputSettingsExsist()
    {
        if (File.Exists(Application.persistentDataPath + settingsDefaultFilePath))
        {
            return true;
        }
        return false;
    }

    public bool FileInputSettingsExsist()
    {
        if (File.Exists(Application.persistentDataPath + settingsFilePath))
        {
            return true;
        }
        return false;
    }

    public void CreateDefaultConfigFile(List<Entry> keys)
    {
        SaveConfig(keys, settingsDefaultFilePath);
    }

    public void CreateConfigFile(List<Entry> keys)
    {
        SaveConfig(keys, settingsFilePath);
    }
    
    public List<Entry> GetDefaultKeys()
    {
        List<Entry> keyList = LoadFile(settingsDefaultFilePath);
        return keyList;
    }

    public List<Entry> GetCurrentKeys()
    {
        if (FileInputSettingsExsist())
        {
            List<Entry> keyList = LoadFile(settingsFilePath);
            return keyList;
        }
        else
        {
            // Callers treat null as meaning no saved bindings.
            return null;
        }
    }
    
    private void SaveConfig(List<Entry> keys, string filePath)
    {
        string filename = Application.persistentDataPath + filePath;
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(PublicInputSettings));
        // false for append means any existing file is overwritten.
        StreamWriter writer = new StreamWriter(filename, false, System.Text.Encoding.UTF8);
        PublicInputSettings keyList = new PublicInputSettings
        {
            Keyboard = keys
        };
        xmlSerializer.Serialize(writer, keyList);
        writer.Dispose();
    }
    
    private List<Entry> LoadFile(string filePath)
    {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(PublicInputSettings));
        using FileStream file = File.Open(Application.persistentDataPath + filePath, FileMode.Open);
        // DTD processing is prohibited and no resolver is set, so the reader fetches no external
        // entities.
        XmlReaderSettings readerSettings = new XmlReaderSettings
        {
            DtdProcessing = DtdProcessing.Prohibit,
            XmlResolver = null
        };
        using XmlReader reader = XmlReader.Create(file, readerSettings);
        PublicInputSettings keyList = xmlSerializer.Deserialize(reader) as PublicInputSettings;
        reader.Close();
        file.Close();

        return keyList.Keyboard;
    }
}

/// <summary>
/// Root object for XmlSerializer; Keyboard is the only element it writes.
/// </summary>
[System.Serializable]
public class PublicInputSettings
{
    public List<Entry> Keyboard = new List<Entry>();
}

/*
 * Persists PublicSettingsFile as UTF-8 XML under Application.persistentDataPath in two files,
 * settings.xml and settings_default.xml. Writers overwrite the whole file, and loaders open and
 * deserialize it, so callers check the matching Exsist method first.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using System.Text;

public class SettingSave : MonoBehaviour
{ 
    public SettingSave() {}
    
    /// <summary>
    /// Only checks that the file exists; Load can still fail to parse it.
    /// </summary>
    public bool FileSettingsExsist(){

	    if(File.Exists(Application.persistentDataPath + "/settings.xml"))
        return true;
	    else
	    return false;
	}

    public bool FileDefaultSettingsExsist(){

	    if(File.Exists(Application.persistentDataPath + "/settings_default.xml"))
        return true;
	    else
	    return false;
	}


	/// <summary>
	/// Identical to Save: both replace settings.xml.
	/// </summary>
	public void Create(PublicSettingsFile settingsFile){

		string destination = Application.persistentDataPath + "/settings.xml";

		XmlSerializer serializer = new XmlSerializer(typeof(PublicSettingsFile));

	    StreamWriter writer;
	    // With append set to false, any existing file is truncated, so only the new document
	    // remains.
	    writer = new StreamWriter (destination, false, System.Text.Encoding.UTF8);
	    serializer.Serialize(writer, settingsFile);
        writer.Dispose();
	}

	public void Save(PublicSettingsFile settingsFile){
		
		string destination = Application.persistentDataPath + "/settings.xml";

		XmlSerializer serializer = new XmlSerializer(typeof(PublicSettingsFile));
		
	    StreamWriter writer;
	    writer = new StreamWriter (destination, false, System.Text.Encoding.UTF8);
	    serializer.Serialize(writer, settingsFile);
        writer.Dispose();
	}

	/// <summary>
	/// Throws if settings.xml is missing, so check FileSettingsExsist first; a malformed file
	/// throws from Deserialize, and the stream is closed either way.
	/// </summary>
	public PublicSettingsFile Load(){

    	XmlSerializer deserializer = new XmlSerializer(typeof(PublicSettingsFile));
    	using FileStream stream = File.Open( Application.persistentDataPath + "/settings.xml",FileMode.Open);
        PublicSettingsFile file = deserializer.Deserialize(stream) as PublicSettingsFile;
        // The using declaration also disposes the stream when the method exits, so this Close only
        // ends it earlier.
        stream.Close();
        return file;
    }



    /// <summary>
    /// Same as Load but reads settings_default.xml, and throws if that file is missing, so check
    /// FileDefaultSettingsExsist first.
    /// </summary>
    public PublicSettingsFile LoadDefaults(){

    	XmlSerializer deserializer = new XmlSerializer(typeof(PublicSettingsFile));
    	using FileStream stream = File.Open(Application.persistentDataPath + "/settings_default.xml",FileMode.Open);
        PublicSettingsFile file = deserializer.Deserialize(stream) as PublicSettingsFile;
        stream.Close();
        return file;
    }
	
    public void SaveDefaults(PublicSettingsFile settingsFile){
		
		string destination = Application.persistentDataPath + "/settings_default.xml";

		XmlSerializer serializer = new XmlSerializer(typeof(PublicSettingsFile));

	    StreamWriter writer;
	    writer = new StreamWriter (destination, false, System.Text.Encoding.UTF8);
	    serializer.Serialize(writer, settingsFile);
        writer.Dispose();
	}
}

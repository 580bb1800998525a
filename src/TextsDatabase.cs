/*
 * Loads interface texts for settingsManager.currentLanguage from one XML asset, pushes them to
 * every LocalizedText by id, and shares the list with DataContainer. A text's id is its position
 * among that language's InterfaceText elements. Start loads once, so call ChangeLanguage again
 * after the language changes.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Xml;

public class TextsDatabase : MonoBehaviour {
	
	public TextAsset interfaceXML;
    public SettingsManager settingsManager;
    public LocalizedText[] localizedTexts;
    public List<string> texts = new List<string>();
	
	void Start(){
		ChangeLanguage();
	}

    public void ChangeLanguage(){

        texts = LoadLocalizedTexts();

        for(int i = 0;i<localizedTexts.Length;i++){
            if(localizedTexts[i]!=null){
                // id must be a valid index into texts, or this throws.
                int id = localizedTexts[i].id;
                
                if(localizedTexts[i]!=null)
                    localizedTexts[i].SetText(texts[id]);
            }
        }

        DataContainer._instance.LocalizedTexts = texts;        
    }

	public List<string>LoadLanguages(){
		
		List<string> texts = new List<string>();
		
		XmlDocument xmlDoc = new XmlDocument ();
		// With no resolver, external entities and DTDs are not fetched.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(interfaceXML.text);

		// Returns the child element names of each Interface element, not their text.
		XmlNodeList interfaceTextList = xmlDoc.GetElementsByTagName ("Interface");
		
		foreach(XmlNode interfaceText in interfaceTextList){
			XmlNodeList textList = interfaceText.ChildNodes;

			for(int i = 0; i<textList.Count; i++){
				texts.Add(textList[i].Name);
			}
		}
		return texts;
	}

	public List<string>LoadLocalizedTexts(){
		
		List<string> texts = new List<string>();
        
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(interfaceXML.text);
        
		XmlNodeList interfaceTextList = xmlDoc.GetElementsByTagName (settingsManager.currentLanguage);
        
		foreach(XmlNode interfaceText in interfaceTextList){
			XmlNodeList textList = interfaceText.ChildNodes;

			for(int i = 0; i<textList.Count; i++){

				// Other child nodes are skipped and take no id, so only InterfaceText order sets
				// the ids.
				if(textList[i].Name == "InterfaceText")
					texts.Add(textList[i].Attributes["text"].InnerText);
			}
		}
		return texts;
	}
	
	public string GetLocalizedText(int id){

        return texts[id];
    }
}

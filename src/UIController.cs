using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml;


public class UIController : MonoBehaviour {

	public static UIController _instance;
	public TextAsset interfaceXML;
	public LocalizedText[] localizedTexts = new LocalizedText[1];
	[HideInInspector] public List<string> texts = new List<string>();




	void Start()
	{
		// _instance is assigned in Start, so it is null for anything that reads it earlier.
		_instance = this;

		// Shared texts from DataContainer win; the XML is parsed only when there is no container.
		if (DataContainer._instance != null) 
		{
			texts = DataContainer._instance.LocalizedTexts;	
		} 
		else 
		{
			texts = LoadLocalizedTexts ();
		}
		ChangeInterfaceLang ();
	}

	List<string> LoadLocalizedTexts()
	{
		List<string> loadedTexts = new List<string> ();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(interfaceXML.text);

		// Only InterfaceText children of English elements are read, in document order. Each list
		// index is the id that LocalizedText uses, and each node needs a text attribute.
		XmlNodeList nodes = xmlDoc.GetElementsByTagName ("English");
		foreach (XmlNode languageNode in nodes) 
		{
			XmlNodeList localizedTextNodes = languageNode.ChildNodes;
			for (int i = 0; i < localizedTextNodes.Count; i++) 
			{
				if (localizedTextNodes [i].Name == "InterfaceText") 
				{
					loadedTexts.Add (localizedTextNodes [i].Attributes ["text"].InnerText);
				}
			}
		}
		return loadedTexts;
	}

	public void ChangeInterfaceLang()
	{

		// Re-read here so a language switch in DataContainer reaches the labels.
		if (DataContainer._instance != null)
			texts = DataContainer._instance.LocalizedTexts;

		SmartFPController.InputSettings.ActionData[] actionsDB = SmartFPController.InputSettings.ActionDB;


		for (int i = 0; i < localizedTexts.Length; i++) 
		{
			if (localizedTexts [i] != null) 
			{
				int id = localizedTexts [i].id;
				string s = texts [id];
				// These ids are tied to fixed ActionDB slots: 4, 5, 3 and 6.
				if (id == 23 || id == 54) 
				{
					string key = actionsDB [4].keys[0].ToString().ToUpper();
					if (key != "SPACE") 
					{
						int k = s.IndexOf ('(');
						// s.Length - (s.Length - k) is just k, so the text before the first '(' is
						// kept. For example, "Jump (Space)" with key C becomes "Jump (C)".
						string subS = s.Substring (0, s.Length - (s.Length - k));
						s = subS + "(" + key + ")";
					}
				}
				else if (id == 37 || id == 22) 
				{
					string key = actionsDB [5].keys[0].ToString().ToUpper();
					s = s + "(" + key + ")";
				}
				else if (id == 26 || id == 53 || id == 58) 
				{
					string key = actionsDB [3].keys[0].ToString().ToUpper();
					s = s + "(" + key + ")";
				}

				else if (id == 76) 
				{
					string key = actionsDB [6].keys[0].ToString().ToUpper();
					// Every "?" in the text becomes the bound key.
					s = s.Replace("?", key);
				}

				localizedTexts [i].SetText (s);
			}
		}

	}

	public string ReturnText(int id)
	{
		string text = texts[id];
		return text;
	}
}

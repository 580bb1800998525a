/*
 * Parses localized text XML assets into lists, dictionaries and arrays for other scripts, reached
 * through a static instance. Each loader reads the element named after DataContainer's
 * UsedLanguage, or English when no DataContainer exists. From that element it takes the text
 * attribute of matching direct children in document order. Items and tips are keyed by their id
 * attribute. Side objectives fill two 3x5 arrays plus one name per SideObjective node.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using Eppy;

public class XMLDataLoader : MonoBehaviour {
	//REFERENCE
	public static XMLDataLoader _instance;

	//XMLs
	public TextAsset objectivesXML;
	public TextAsset sideObjectivesXML;
	public TextAsset plotsXML;
	public TextAsset itemsXML;
	public TextAsset interfaceXML;
	public TextAsset tipsXML;

	/// <summary>
	/// Set in Awake, so Start methods in other scripts can already call the loaders.
	/// </summary>
	void Awake(){
		_instance = this;
	}

	/// <summary>
	/// Only Objective elements directly under the language element are read; deeper ones are
	/// skipped.
	/// </summary>
	public Tuple<List<string>, List<string>> LoadObjectivesa(){
		List<string> objectives = new List<string> ();
		List<string> objectivesOnStart = new List<string> ();

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (objectivesXML.text);
		XmlNodeList nodeList;
		if(DataContainer._instance != null){
			nodeList = xmlDoc.GetElementsByTagName(DataContainer._instance.UsedLanguage);
		}
		else{
			nodeList = xmlDoc.GetElementsByTagName("English");
		}

		foreach (XmlNode node in nodeList){ 
			XmlNodeList childNodeList = node.ChildNodes;
			for (int i = 0; i < childNodeList.Count; i++) {
				if(childNodeList[i].Name == "Objective"){
					objectives.Add(childNodeList [i].Attributes ["text"].InnerText);
				}
			}
		}

		return Tuple.Create(objectives, objectivesOnStart);
	}

	public Tuple<string[,], string[,], string[]> LoadSideObjectives(){


		// Three stories of five points: a SideObjective id outside 0 to 2, or a fourth node,
		// indexes past these arrays and throws.
		string[,] sideObjectives = new string[3, 5];
		string[,] sideObjectivesDescs = new string[3, 5];

		string[] sideObjectiveName = new string[3];

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (sideObjectivesXML.text);

		string language;
		if(DataContainer._instance != null){
			language = DataContainer._instance.UsedLanguage;
		}
		else{
			language = "English";
		}
		// The language name is put into the XPath as it stands, so it must match the element name
		// exactly.
		XmlNodeList xmlNodeList = xmlDoc.DocumentElement.SelectNodes("/SideObjectives/" + language + "/SideObjective");

		XmlNodeList list;

		// pos is shared across nodes and wraps after five entries. Points stay aligned only when
		// each node has exactly five Objective children.
		int pos = 0;
		int sideObjectiveId = 0;
		foreach (XmlNode node in xmlNodeList) {
			//Get SideObjective ID
			list = node.SelectNodes ("Objective");





			// Names are stored by node order, not by the id attribute, so they match ids only when
			// nodes appear in id order.
			sideObjectiveName[ sideObjectiveId ] = node.Attributes["name"].InnerText;
			sideObjectiveId++;

			foreach (XmlNode objNode in list) {
				//FILL OBJECTIVES DESCRIPTIONS
				sideObjectivesDescs [int.Parse(node.Attributes["id"].InnerText), pos] = objNode.InnerText;

				//FILL OBJECTIVES
				sideObjectives [int.Parse(node.Attributes["id"].InnerText), pos] = objNode.Attributes["text"].InnerText;
				pos++;

				if (pos == 5) {
					pos = 0;
				}
			}
		}

		return Tuple.Create(sideObjectives, sideObjectivesDescs, sideObjectiveName);
	}

	public List<string> LoadPlots(){
		List<string> plots = new List<string> ();

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (plotsXML.text);
		XmlNodeList nodeList;
		if(DataContainer._instance != null){
			nodeList = xmlDoc.GetElementsByTagName(DataContainer._instance.UsedLanguage);
		}
		else{
			nodeList = xmlDoc.GetElementsByTagName("English");
		}
		foreach (XmlNode node in nodeList){ 
			XmlNodeList childNodeList = node.ChildNodes;
			for (int i = 0; i < childNodeList.Count; i++) {
				if(childNodeList[i].Name == "Plot"){
					plots.Add(childNodeList [i].Attributes ["text"].InnerText);
				}
			}
		}

		return plots;
	}

	/// <summary>
	/// int.Parse throws on a non-numeric id, and Dictionary.Add throws on a repeated one.
	/// </summary>
	public Dictionary<int, string> LoadItems(){
		Dictionary<int, string> items = new Dictionary<int, string> ();

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (itemsXML.text);
		XmlNodeList nodeList;
		if(DataContainer._instance != null){
			nodeList = xmlDoc.GetElementsByTagName(DataContainer._instance.UsedLanguage);
		}
		else{
			nodeList = xmlDoc.GetElementsByTagName("English");
		}
		foreach (XmlNode node in nodeList){ 
			XmlNodeList childNodeList = node.ChildNodes;
			for (int i = 0; i < childNodeList.Count; i++) {
				if(childNodeList[i].Name == "Item"){
					items.Add(int.Parse(childNodeList [i].Attributes ["id"].InnerText), childNodeList [i].Attributes ["text"].InnerText);
				}
			}
		}

		return items;
	}

	public List<string> LoadInterface(){
		List<string> interfaceTexts = new List<string> ();

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (interfaceXML.text);
		XmlNodeList nodeList;
		if(DataContainer._instance != null){
			nodeList = xmlDoc.GetElementsByTagName(DataContainer._instance.UsedLanguage);
		}
		else{
			nodeList = xmlDoc.GetElementsByTagName("English");
		}

		foreach (XmlNode node in nodeList){ 
			XmlNodeList childNodeList = node.ChildNodes;
			for (int i = 0; i < childNodeList.Count; i++) {
				if(childNodeList[i].Name == "InterfaceText"){
					interfaceTexts.Add(childNodeList [i].Attributes ["text"].InnerText);
				}
			}
		}

		return interfaceTexts;
	}

	/// <summary>
	/// Same as the parameterless overload, but parses the given asset instead of interfaceXML.
	/// </summary>
	public List<string> LoadInterface(TextAsset textAsset){
		List<string> interfaceTexts = new List<string> ();

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (textAsset.text);
		XmlNodeList nodeList;
		if(DataContainer._instance != null){
			nodeList = xmlDoc.GetElementsByTagName(DataContainer._instance.UsedLanguage);
		}
		else{
			nodeList = xmlDoc.GetElementsByTagName("English");
		}

		foreach (XmlNode node in nodeList){ 
			XmlNodeList childNodeList = node.ChildNodes;
			for (int i = 0; i < childNodeList.Count; i++) {
				if(childNodeList[i].Name == "InterfaceText"){
					interfaceTexts.Add(childNodeList [i].Attributes ["text"].InnerText);
				}
			}
		}

		return interfaceTexts;
	}

	/// <summary>
	/// As with items, ids must be numeric and unique within the language section.
	/// </summary>
	public Dictionary<int, string> LoadTips(){
		Dictionary<int, string> tips = new Dictionary<int, string> ();

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (tipsXML.text);
		XmlNodeList nodeList;
		if(DataContainer._instance != null){
			nodeList = xmlDoc.GetElementsByTagName(DataContainer._instance.UsedLanguage);
		}
		else{
			nodeList = xmlDoc.GetElementsByTagName("English");
		}

		foreach (XmlNode node in nodeList){ 
			XmlNodeList childNodeList = node.ChildNodes;
			for (int i = 0; i < childNodeList.Count; i++) {
				if(childNodeList[i].Name == "Tip"){
					tips.Add(int.Parse(childNodeList [i].Attributes ["id"].InnerText), childNodeList [i].Attributes ["text"].InnerText);
				}
			}
		}

		return tips;
	}
}

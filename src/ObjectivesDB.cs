/*
 * Supplies main objective, plot and side objective texts to other scripts through a static
 * instance set in Start. When a DataContainer instance exists, its loaded lists and arrays are
 * reused. Otherwise the three XML assets are parsed here, reading only the English section. Side
 * objective titles and descriptions are kept in two parallel 2D arrays indexed by side objective
 * id and point position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ObjectivesDB : MonoBehaviour {
	//REFERENCE
	public static ObjectivesDB _instance;

	//XML
	[Header("XMLs")]
	public TextAsset objectivesXML;
	public TextAsset plotsXML;
	public TextAsset sideObjectivesXML;

	//TEXTS LIST
	[HideInInspector]
	public List<string> objectives = new List<string> ();
	[HideInInspector]
	public string[,] sideObjectives = new string[4, 5];
	[HideInInspector]
	public string[,] sideObjectivesDescs = new string[4, 5];
	[HideInInspector]
	public List<string> plots = new List<string> ();

	void Start () {
		_instance = this;

		// The fields then refer to the container's own collections, so the 4x5 defaults are
		// replaced and the array sizes follow what the container holds.
		if(DataContainer._instance != null){
			objectives = DataContainer._instance.ObjectivesTexts;
			plots = DataContainer._instance.PlotsTexts;

			sideObjectives = DataContainer._instance.sideObjectives;
			sideObjectivesDescs = DataContainer._instance.sideObjectivesDescs;

		}
		else{
			objectives = LoadMainObjectives ("text");
			plots = LoadPlots ();
			LoadSideObjectives ();

		}
	}

	/// <summary>
	/// Collects the named attribute of each Objective child directly under every English element,
	/// in document order. If a child lacks the attribute, the indexer returns null and reading
	/// InnerText throws.
	/// </summary>
	List<string> LoadMainObjectives(string attribute){
		List<string> objectives = new List<string> ();

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (objectivesXML.text);
		XmlNodeList nodeList = xmlDoc.GetElementsByTagName("English");
		foreach (XmlNode node in nodeList){ 
			XmlNodeList childNodeList = node.ChildNodes;
			for (int i = 0; i < childNodeList.Count; i++) {
				if(childNodeList[i].Name == "Objective"){
					objectives.Add(childNodeList [i].Attributes [attribute].InnerText);
				}
			}
		}

		return objectives;
	}

	List<string> LoadPlots(){
		List<string> plots = new List<string> ();

		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (plotsXML.text);
		XmlNodeList nodeList = xmlDoc.GetElementsByTagName("English");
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
	/// Indexes straight into plots, so id must be between 0 and plots.Count - 1.
	/// </summary>
	public string GetPlot(int id){
		return plots[id];
	}

	public void LoadSideObjectives(){
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (sideObjectivesXML.text);

		XmlNodeList xmlNodeList = xmlDoc.DocumentElement.SelectNodes("/SideObjectives/English/SideObjective");

		XmlNodeList list;

		// pos is not reset per SideObjective node and wraps only after five entries. Columns 0 to
		// 4 line up with points only when every node has five Objective children; for example, a
		// node with three leaves the next node starting at column 3.
		int pos = 0;
		foreach (XmlNode node in xmlNodeList) {
			//Get objectives list
			list = node.SelectNodes ("Objective");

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
	}
}

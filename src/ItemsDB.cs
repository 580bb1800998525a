using System.Collections.Generic;
using UnityEngine;
using System.Xml;

//! Script to control the items that the player have and the items that the player can take
/*!
*
*This script depends from Items_XML and DataContainer
*/
public class ItemsDB : MonoBehaviour {
	//! Instance of the class
	public static ItemsDB _instance;
	//! List of the items that the player already have and can take
	public List<int> collectedItems = new List<int> ();
	//! List of the items that the player already have
	public List<int> ownedItems = new List<int> ();
	//! List of the items texts
	public Dictionary<int, string> texts = new Dictionary<int, string>();
	//! XML file where the texts of all the items are
	public TextAsset itemsXML;

	//! Awake function to load and save the items of the player
	private void Awake(){
		_instance = this;
		if (DataContainer._instance != null) {
			// The shared text table from DataContainer is used when it exists, and in that case
			// the XML here is not parsed.
			texts = DataContainer._instance.ItemsTexts;
		} else {
			LoadData ();
		}
	}

	//! Load the English texts of the items XML file
	private void LoadData(){
		XmlDocument _xmlDocument = new XmlDocument();
		_xmlDocument.LoadXml(itemsXML.text);
		// Only the English section is loaded. Nodes other than Item elements are ignored.
		XmlNodeList _loadedDoc = _xmlDocument.GetElementsByTagName("English");
		foreach (XmlNode _node in _loadedDoc) {
			XmlNodeList _childNode = _node.ChildNodes;
			for(int i=0; i<_childNode.Count; i++) {
				if(_childNode[i].Name == "Item") {
					// Add throws when an id appears twice, and int.Parse throws on a non-numeric
					// id.
					texts.Add (int.Parse((_childNode[i].Attributes ["id"]).InnerText), (_childNode[i].Attributes ["text"]).InnerText);
				}
			}
		}
	}

	//! Function to add an item to the inventory
	/*!
    * @param itemId the Id of the item to be added
    */
	public void AddItem(int itemId){
		// collectedItems records everything ever obtained, and RemoveItem never clears it.
		// ownedItems holds what is currently carried.
		if(!collectedItems.Contains(itemId)){
			collectedItems.Add (itemId);
		}
		if (!ownedItems.Contains (itemId)) {
			ownedItems.Add (itemId);
		}
	}

	//! Function to add an item to the collected list
	/*!
    * @param itemId the Id of the item to be added
    */
	public void AddCollectedItem(int itemId){
		if(!collectedItems.Contains(itemId)){
			collectedItems.Add (itemId);
		}
	}

	//! Function to remove an item from the inventory
	/*!
    * @param itemId the Id of the item to be removed
    */
	public void RemoveItem(int itemId){
		if (ownedItems.Contains (itemId)) {
			ownedItems.Remove (itemId);
		}
	}

	//! Function to check if the player already have the item
	/*!
    * @param itemId the Id of the item to be check
    */
	public bool CheckOwnedItem(int itemId){
		if(ownedItems.Contains(itemId)){
			return true;
		}
		return false;
	}

	//! Function to check if the player already have the item in the collected list
	/*!
    * @param itemID the Id of the item to be check
    */
	public bool CheckCollectedItem(int itemID)
	{
		if(collectedItems.Contains(itemID))
		{
			return true;
		}	
		return false;
	}

	//! Function to get the item text id
	/*!
    * @param id the Id of the item
    */
	public string GetText(int id){
		// An unknown id throws KeyNotFoundException instead of returning a default value.
		return texts [id];
	}
}

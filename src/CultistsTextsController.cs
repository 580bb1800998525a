/*
 * Loads per-language cultist names, dialogue lines and two warnings from the Xmls/Cultists
 * resource into dictionaries keyed by cultist id. Awake loads the asset and Start parses it, so
 * lookups before Start find nothing. The getters return null for an unknown id, and
 * CheckChangeLanguage reparses only when DataContainer reports a different language.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class CultistsTextsController : MonoBehaviour {

    #region INSPECTOR

    private TextAsset cultistsXML;

    private string path = "Xmls/Cultists";
    #endregion

    #region PRIVATE VARIABLES
    Dictionary<int, string> cultistNames = new Dictionary<int, string>();
    Dictionary<int, List<string>> cultistTexts = new Dictionary<int, List<string>>();
    Dictionary<int, string> warningsSoft = new Dictionary<int, string>();
    Dictionary<int, string> warningsHard = new Dictionary<int, string>();

    /// <summary>
    /// This is empty at first and the load in Start does not set it, so the first
    /// CheckChangeLanguage call reloads and returns true unless the language is itself empty.
    /// </summary>
    private string currentLanguage = string.Empty;
    #endregion

    #region INSTANCE
    public static CultistsTextsController _instance;
    #endregion

    #region UNITY_CALBAKS

    void Awake()
    {
        _instance = this;
        cultistsXML = (TextAsset)Resources.Load(path, typeof(TextAsset));
    }
    void Start()
    {
        LoadCultistsTexts();
    }

    #endregion

    #region PUBLIC_METHODS

    #region GET

    public List<string> GetTexts(int id)
    {
        if (cultistTexts.ContainsKey(id))
        {
            // The stored list itself is returned, so a caller that changes it alters the cached
            // texts.
            return cultistTexts[id];
        }

        return null;
    }

    public string GetName(int id)
    {
        if (cultistNames.ContainsKey(id))
        {
            return cultistNames[id];
        }

        return null;
    }
    public string GetSoftWarning(int id)
    {
        if (warningsSoft.ContainsKey(id))
        {
            return warningsSoft[id];
        }
        return null;
    }
    public string GetHardWarning(int id)
    {
        if (warningsHard.ContainsKey(id))
        {
            return warningsHard[id];
        }
        return null;
    }
    #endregion

    public bool CheckChangeLanguage()
    {
        bool changeLanguage = false;
        if (currentLanguage != DataContainer._instance.UsedLanguage)
        {
            currentLanguage = DataContainer._instance.UsedLanguage;
            LoadCultistsTexts();
            changeLanguage = true;
        }

        return changeLanguage;
    }
    #endregion


    #region PRIVATE_METHODS

    #region LOADS
    void LoadCultistsTexts()
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(cultistsXML.text);

        // English is used when no DataContainer exists. The language name becomes part of the
        // XPath, so an unknown name selects no nodes and leaves every dictionary empty.
        string lang = "English";
        if (DataContainer._instance != null)
        {
            lang = DataContainer._instance.UsedLanguage;
        }


        XmlNodeList xmlCultist = xmlDoc.DocumentElement.SelectNodes("/Cultists/" + lang + "/Cultist");

        // Clearing first makes a reload replace all data; Add then throws on a duplicate id.
        warningsSoft.Clear();
        warningsHard.Clear();
        cultistNames.Clear();
        cultistTexts.Clear();

        foreach (XmlNode node in xmlCultist)
        {
            // The first Warning child is the soft warning and the second is the hard one; a
            // Cultist with fewer than two fails here.
            XmlNodeList nodeWarnings = node.SelectNodes("Warning");
            int id = int.Parse(node.Attributes["id"].InnerText);
            warningsSoft.Add(id, nodeWarnings[0].InnerText);
            warningsHard.Add(id, nodeWarnings[1].InnerText);
        }

        foreach (XmlNode node in xmlCultist)
        {
            XmlNodeList nodeTexts = node.SelectNodes("Text");
            int id = int.Parse(node.Attributes["id"].InnerText);
            cultistNames.Add(id, node.Attributes["name"].InnerText);
            

            List<string> texts = new List<string>();
            // Text children keep their document order in the list.
            foreach (XmlNode text in nodeTexts)
            {
                texts.Add(text.InnerText);
            }
            cultistTexts.Add(id, texts);
        }
    }
    #endregion


    #endregion
}

/*
 * Fills the sibling Text component with a localized string looked up by id, either at Start when
 * loadAtStart is set or whenever LoadText is called. The string comes from DataContainer's table
 * when that instance exists, otherwise from UIController's. For certain ids the first key bound to
 * an action in SmartFPController's input settings is written into the string, so prompts follow
 * the player's rebinding.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {

    public int id;
    public bool loadAtStart;

    /// <summary>
    /// Does nothing when the object has no Text component.
    /// </summary>
    public void SetText(string text) {
        if (GetComponent<Text>() != null) {
            GetComponent<Text>().text = text;
        }
    }

    void Start () {
        if(loadAtStart)
            LoadText();
	}

    public void LoadText() {
        string text = string.Empty;
        if(DataContainer._instance != null) {
            text = DataContainer._instance.LocalizedTexts[id];
        }else {
            text = UIController._instance.texts[id];
        }


        // If user changed inputs and id is valid -> then set new key in text

        SmartFPController.InputSettings.ActionData[] allKeys = SmartFPController.InputSettings.ActionDB;

        // 4 as far as interuction(E)
        // 5 as far as flashlight(F)
        // 3 as far as jump

        if (id == 23) {
            string key = allKeys[4].keys[0].ToString().ToUpper();

            if (key != "SPACE") {
                // Keeps everything before the first '(' and replaces the rest, so "Pick up (E)"
                // with the key rebound to G becomes "Pick up (G)"; the Substring length reduces to
                // indx.
                int indx = text.IndexOf('(');
                string newpickupTextstart = text.Substring(0, text.Length - (text.Length - indx));

                text = newpickupTextstart + "(" + key + ")";
            }
        }

        if (id == 54) {
            string key = allKeys[4].keys[0].ToString().ToUpper();

            if (key != "SPACE") {
                int indx = text.IndexOf('(');
                string newpickupTextstart = text.Substring(0, text.Length - (text.Length - indx));

                text = newpickupTextstart + "(" + key + ")";
            }
        }

        if (id == 37) {
            string key = allKeys[5].keys[0].ToString().ToUpper();

            text = text + "(" + key + ")";
        }

        if (id == 22) {
            string key = allKeys[5].keys[0].ToString().ToUpper();

            text = text + "(" + key + ")";
        }

        if(id == 26) {
            string key = allKeys[3].keys[0].ToString().ToUpper();
            text = text + "(" + key + ")";
        }

        if (id == 53) {
            string key = allKeys[3].keys[0].ToString().ToUpper();
            text = text + "(" + key + ")";
        }

        if (id == 58) {
            string key = allKeys[3].keys[0].ToString().ToUpper();
            text = text + "(" + key + ")";
        }

        // Here every "?" in the string is replaced by the key instead of the key being appended.
        if (id == 76) {
            string key = allKeys[6].keys[0].ToString().ToUpper();
            text = text.Replace("?", key);
        }

        SetText(text);
    }

}

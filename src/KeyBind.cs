/*
 * Runs the key-rebinding menu on top of SmartFPController's input tables. Start copies the current
 * axis and action keys into a name-to-KeyCode dictionary, writes the labels, and creates the
 * default and current XML files on first run. ChangeKey opens the capture window for a clicked
 * button. The next key pressed, caught in Update or OnGUI, goes through SetKey into tmp_keys after
 * any action already using that key is unbound. ApplyConfiguration saves tmp_keys and pushes it
 * into SmartFPController, while ResetWindow and ReturnToDefaultConfiguration reload bindings from
 * the current or default file.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SmartFPController;

public class KeyBind : MonoBehaviour
{
    public GameObject changingKeyWindow;
    public GameObject applyButton;
    GameObject currentKey;

    /// <summary>
    /// Keyed by action name; ChangePlayerInput looks up eleven fixed names, so a loaded set must
    /// contain all of them.
    /// </summary>
    Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>();
    Dictionary<string, KeyCode> tmp_keys = new Dictionary<string, KeyCode>();
    
    void Start()
    {
        FillDictionary();
        FillFields();
        SaveDefaultConfigurationToFile();
        ToggleApplyButton();
    }

    
    public void ChangeKey(GameObject clicked)
    {
        ToggleChangingKeyWindow(true);
        currentKey = clicked;
    }

    public void ResetWindow()
    {
        // Drops unsaved edits by reloading the current file; if that file is missing, both fields
        // become null and FillFields then skips.
        keys = tmp_keys = LoadConfigurationFromFile();
        FillFields();
        changingKeyWindow.SetActive(false);
        this.gameObject.SetActive(false);
        ToggleApplyButton();
    }

    public void ApplyConfiguration()
    {
        ToggleApplyButton();
        SaveConfigurationToFile();
        // The save first writes tmp_keys, and then tmp_keys becomes the live set.
        keys = tmp_keys;
        ChangePlayerInput(keys);
    }

    public void ApplyStartConfiguration()
    {
        ToggleApplyButton();
        Dictionary<string, KeyCode> savedKeys = LoadConfigurationFromFile();
        // Without a current file, the controller keeps its built-in bindings.
        if(savedKeys != null)
        {
            keys = tmp_keys = savedKeys;
            ChangePlayerInput(keys);
        }
    }

    public void ReturnToDefaultConfiguration()
    {
        ToggleApplyButton();
        // Start creates the default file when it is missing, so this relies on Start having run at
        // least once.
        keys = tmp_keys = LoadDefaultConfigurationFromFile();
        SaveConfigurationToFile();
        ChangePlayerInput(keys);
        FillFields();
    }
    
    void Update()
    {
        if (changingKeyWindow.activeInHierarchy)
        {
            // Shift keys are polled here with Input.GetKeyDown instead of being read from OnGUI
            // events.
            if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                SetKey(KeyCode.LeftShift);
            }
            else if (Input.GetKeyDown(KeyCode.RightShift))
            {
                SetKey(KeyCode.RightShift);
            }
        }
    }

    private void OnGUI()
    {
        if(currentKey != null)
        {
            // A captured key ends the capture by clearing currentKey, so later events in the same
            // frame are ignored.
            Event e = Event.current;
            if (Input.GetKeyDown(KeyCode.LeftAlt))
            {
                SetKey(KeyCode.LeftAlt);
            }
            else if (e.isKey)
            {
                // Escape cancels the capture without changing any binding, so Escape itself can't
                // be bound.
                if (e.keyCode == KeyCode.Escape)
                {
                    ToggleChangingKeyWindow(false);
                    currentKey = null;
                    return;
                }
                SetKey(e.keyCode);
            }
        }
    }

    private void SetKey(KeyCode keyCode)
    {
        // Runs before the new key is stored, so the action being edited may itself be cleared if
        // it already held the key; it then gets the key back below.
        SolveConflict(keyCode);
        currentKey.transform.GetChild(0).GetComponent<Text>().text = keyCode.ToString();
        ToggleChangingKeyWindow(false);
        // The action name is the name of the first child's first child under the button's parent,
        // so it must equal the dictionary key.
        string keyName = currentKey.transform.parent.GetChild(0).GetChild(0).name;
        ToggleApplyButton(keyCode);
        tmp_keys[keyName] = keyCode;
        currentKey = null;
    }

    private void SolveConflict(KeyCode newKeyCode)
    {
        // Only the first action bound to the new key is cleared; pressing a key that maps to None
        // never clears anything.
        foreach(KeyCode value in tmp_keys.Values)
        {
            if(value == newKeyCode)
            {
                if(value != KeyCode.None)
                {
                    // The break leaves the loop right after the dictionary is changed, before
                    // enumeration continues.
                    var boundAction = tmp_keys.FirstOrDefault(x => x.Value == value).Key;
                    tmp_keys[boundAction] = KeyCode.None;
                    FillFields();
                    break;
                }
            }
        }
    }

    private void ToggleApplyButton()
    {
        if (applyButton != null)
        {
            applyButton.SetActive(false);
        }
    }

    private void ToggleApplyButton(KeyCode kc)
    {
        if (applyButton != null)
        {
            // The button is hidden only when every live binding already equals the pressed key;
            // for any other mix of keys it is shown.
            bool equal = true;
            foreach(var val in keys.Values)
            {
                if(val != kc)
                {
                    equal = false;
                    break;
                }
            }
                
            if (!equal)
            {
                applyButton.SetActive(true);
            }
            else
            {
                applyButton.SetActive(false);
            }
        }
    }

    private void FillDictionary()
    {
        SmartFPController.InputSettings.AxisData[] axesDB = SmartFPController.InputSettings.AxesDB;
        keys = new Dictionary<string, KeyCode>();
        tmp_keys = new Dictionary<string, KeyCode>();
        // Index 1 holds the forward/backward keys and index 0 the strafe keys; only the first
        // custom key of each is used.
        keys.Add("Move forward", axesDB[1].customKeys[0].positiveKey);
        keys.Add("Move backward", axesDB[1].customKeys[0].negativeKey);
        keys.Add("Strafe left", axesDB[0].customKeys[0].negativeKey);
        keys.Add("Strafe right", axesDB[0].customKeys[0].positiveKey);

        SmartFPController.InputSettings.ActionData[] actionDB = SmartFPController.InputSettings.ActionDB;
        foreach (var act in actionDB)
        {
            // Action names come from ActionDB, so a duplicate name there makes Add throw.
            keys.Add(act.name, act.keys[0]);
        }
        tmp_keys = keys;
    }

    private void FillFields()
    {
        if(keys != null)
        {
            // Row i shows the i-th binding the dictionary enumerates, so the rows must be laid out
            // in that order.
            Transform childs = transform.GetChild(0).GetChild(1).transform;
            int i = 0;
            foreach(var key in keys)
            {
                Transform actionTranform = childs.GetChild(i);
                string keyName = key.Value.ToString();
                if (key.Value == KeyCode.None)
                {
                    // An unbound action, for example one cleared by SolveConflict, is shown as
                    // ---.
                    keyName = "---";
                }
                actionTranform.GetChild(1).GetChild(0).GetComponent<Text>().text = keyName;
                i++;
            }
        }
    }

    private void ToggleChangingKeyWindow(bool active)
    {
        if(changingKeyWindow != null)
        {
            changingKeyWindow.SetActive(active);
        }
    }

    private void SaveDefaultConfigurationToFile()
    {
        if (keys.Count != 0)
        {
            InputSettingsController inputSettings = new InputSettingsController();
            if (!inputSettings.FileDefaultInputSettingsExsist())
            {
                // Each file is written only when missing, so the default file keeps the first-run
                // bindings.
                inputSettings.CreateDefaultConfigFile(CreateKeysList(keys));
            }
            if (!inputSettings.FileInputSettingsExsist())
            {
                inputSettings.CreateConfigFile(CreateKeysList(keys));
            }
        }
    }

    private void SaveConfigurationToFile()
    {
        // An empty dictionary writes nothing, leaving the previous file in place.
        if (tmp_keys.Count != 0)
        {
            InputSettingsController inputSettings = new InputSettingsController();
            inputSettings.CreateConfigFile(CreateKeysList(tmp_keys));
        }
    }

    private Dictionary<string, KeyCode> LoadDefaultConfigurationFromFile()
    {
        InputSettingsController inputSettings = new InputSettingsController();
        List<Entry> keyList = inputSettings.GetDefaultKeys();
        return CreateKeysList(keyList);
    }

    private Dictionary<string, KeyCode> LoadConfigurationFromFile()
    {
        InputSettingsController inputSettings = new InputSettingsController();
        List<Entry> keyList = inputSettings.GetCurrentKeys();
        if (keyList != null)
        {
            return CreateKeysList(keyList);
        }
        else
        {
            return null;
        }
    }

    private List<Entry> CreateKeysList(Dictionary<string, KeyCode> keys)
    {
        List<Entry> keyList = new List<Entry>();
        foreach (string key in keys.Keys)
        {
            keyList.Add(new Entry(key, keys[key].ToString()));
        }
        return keyList;
    }

    private Dictionary<string, KeyCode> CreateKeysList(List<Entry> keys)
    {
        Dictionary<string, KeyCode> keyList = new Dictionary<string, KeyCode>();

        foreach (var key in keys)
        {
            // Enum.Parse throws on a name that is not a KeyCode; when a Key repeats, the last
            // value wins.
            KeyCode kc = (KeyCode)System.Enum.Parse(typeof(KeyCode), key.Value);
            keyList[key.Key] = kc;
        }
        return keyList;
    }

    private void ChangePlayerInput(Dictionary<string, KeyCode> keyConfiguration)
    {
        SmartFPController.InputSettings.AxisData[] axesDB = SmartFPController.InputSettings.AxesDB;
        SmartFPController.InputSettings.ActionData[] actionDB = SmartFPController.InputSettings.ActionDB;
        // A name missing from the dictionary throws KeyNotFoundException. Actions are written by
        // fixed ActionDB index, so index 0 must be Run, 1 Crouch, and so on up to SideStories at
        // 6.
        axesDB[1].customKeys[0].positiveKey = keyConfiguration["Move forward"];
        axesDB[1].customKeys[0].negativeKey = keyConfiguration["Move backward"];

        axesDB[0].customKeys[0].negativeKey = keyConfiguration["Strafe left"];
        axesDB[0].customKeys[0].positiveKey = keyConfiguration["Strafe right"];

        actionDB[0].keys[0] = keyConfiguration["Run"];
        actionDB[1].keys[0] = keyConfiguration["Crouch"];
        actionDB[2].keys[0] = keyConfiguration["Mask"];
        actionDB[3].keys[0] = keyConfiguration["Take"];
        actionDB[4].keys[0] = keyConfiguration["PutDown"];
        actionDB[5].keys[0] = keyConfiguration["Read"];
        actionDB[6].keys[0] = keyConfiguration["SideStories"];

        SmartFPController.InputSettings.AxesDB = axesDB;
        SmartFPController.InputSettings.ActionDB = actionDB;

        if (UIController._instance != null)
        {
            UIController._instance.ChangeInterfaceLang();
        }
    }
}

public class Entry
{
    public string Key;
    public string Value;

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor to rebuild entries when loading.
    /// </summary>
    public Entry() { }
    public Entry(string key, string value)
    {
        Key = key;
        Value = value;
    }
}

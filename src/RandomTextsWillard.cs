/*
 * Loads yelled lines for the current language from an XML resource and plays them with subtitles.
 * A shuffled pool of down lines plays on a random timer, and single range attack, charge attack
 * and final lines play on request. Each down line's id in the XML indexes its clip in
 * downTextsAudios. Playback calls first reload the texts when the language in DataContainer has
 * changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public class RandomTextsWillard : MonoBehaviour
{
    public Transform player;

    AudioSource audioSource;

    float timeToSetText;

    Dictionary<int, string> poolDown;

    TextAsset willardTextsXML;

    List<string> unusedDownTexts = new List<string>();

    string path = "Xmls/WillardYelling";
    string finalTalkText = string.Empty;
    string rangeAttackText = string.Empty;
    string chargeAttackText = string.Empty;

    public List<AudioClip> downTextsAudios = new List<AudioClip>();
    public AudioClip rangeAttackAudios;
    public AudioClip finalTalkAudio;
    public AudioClip chargeAttackAudio;

    /// <summary>
    /// Random delay range in seconds between down lines; float Random.Range includes both ends, so
    /// the defaults give 6 to 16 seconds.
    /// </summary>
    public Vector2 settingTextTime = new Vector2(6, 15);

    [HideInInspector]
    public bool textIsPlaying;

    public WillardWatcher willardWatcher;

    string currentLanguage = string.Empty;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        LoadTexts();
    }

    //fill list
    void FillLists()
    {
        if (unusedDownTexts == null || unusedDownTexts.Count == 0)
        {
            unusedDownTexts = new List<string>();

            foreach (string text in poolDown.Values)
            {
                unusedDownTexts.Add(text);
            }
        }
    }

    //load xml texts
    void LoadTexts()
    {
        poolDown = new Dictionary<int, string>();

        willardTextsXML = (TextAsset)Resources.Load(path, typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(willardTextsXML.text);

        string usedLanguage = "English";

        if (DataContainer._instance != null)
        {
            usedLanguage = DataContainer._instance.UsedLanguage;
        }

        // Only pools under the current language node are read; when DataContainer is missing,
        // English is used.
        XmlNodeList poolNodeList = xmldoc.DocumentElement.SelectNodes("/WillardYelling/" + usedLanguage + "/Pool");

        foreach (XmlNode poolNode in poolNodeList)
        {
            XmlNodeList textsListNode = poolNode.SelectNodes("Text");
            // A pool without a name attribute fails here.
            string poolName = poolNode.Attributes["name"].InnerText;

            foreach (XmlNode text in textsListNode)
            {
                // Down lines are kept by id, and a repeated id makes Add throw; the other pools
                // keep only their last Text.
                if (poolName == "down")
                {
                    poolDown.Add(int.Parse(text.Attributes["id"].InnerText), text.InnerText);
                }
                else if (poolName == "range_attack")
                {
                    rangeAttackText = text.InnerText;
                }
                else if(poolName == "charge_attack")
                {
                    chargeAttackText = text.InnerText;
                }
                else if (poolName == "final_talk")
                {
                    finalTalkText = text.InnerText;
                }
            }
        }
    }


    string RandomDownText()
    {
        string lastText = string.Empty;

        // Works as a shuffle bag: each line is removed once drawn, so with three lines all three
        // play before any repeats, though the refill can repeat the last one at once.
        if (unusedDownTexts.Count == 0)
        {
            FillLists();
        }

        //random
        int rnd = Random.Range(0, unusedDownTexts.Count);
        lastText = unusedDownTexts[rnd];

        //remove
        unusedDownTexts.RemoveAt(rnd);

        return lastText;
    }

    //Set a random text of lists
    public void RandomText()
    {
        AudioClip randomAudio = null;

        string currentText = string.Empty;

        CheckLoadingTexts();


        currentText = RandomDownText();

        // The id is recovered by matching text, so two identical lines both map to the first one's
        // clip.
        randomAudio = downTextsAudios[poolDown.FirstOrDefault(x => x.Value == currentText).Key];

        if (randomAudio != null && currentText != string.Empty)
        {
            //stop current audio if it is playing
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            //play random audio
            audioSource.PlayOneShot(randomAudio);

            //Set free text box
            TipBoxController._instance.SetSubtitles(currentText, 4);

            //block texts
            if (IsInvoking("TextIsPlaying"))
            {
                CancelInvoke("TextIsPlaying");
            }

            Invoke("TextIsPlaying", randomAudio.length);

            textIsPlaying = true;
        }
    }

    void TextIsPlaying()
    {
        textIsPlaying = false;
    }

    //Start random texts
    public void StartTexts()
    {
        // Reschedules itself, so the loop runs only while the player state is normal and stops
        // otherwise.
        if (GameManager._instance.playerState == GameManager.PlayerState.normal)
        {
            CheckLoadingTexts();

            //set new random texts
            if (IsInvoking("StartTexts"))
            {
                CancelInvoke("StartTexts");
            }

            // timeToSetText starts at 0, so the first call only schedules; busy moments skip the
            // line but still reschedule.
            if (!willardWatcher.rangeAttackIsPlaying && !textIsPlaying && timeToSetText != 0)
            {
                RandomText();
            }
            timeToSetText = Random.Range(settingTextTime.x, settingTextTime.y + 1);
            Invoke("StartTexts", timeToSetText);
        }
    }

    //Set Range Attack Text
    public void SetRangeAttack()
    {
        // Attack lines play as one-shots over any current audio and show subtitles for 4 seconds.
        audioSource.PlayOneShot(rangeAttackAudios);
        CheckLoadingTexts();
        TipBoxController._instance.SetSubtitles(rangeAttackText, 4);
    }

    //Set Charge Attack Text
    public void SetChargeAttack()
    {
        audioSource.PlayOneShot(chargeAttackAudio);
        CheckLoadingTexts();
        TipBoxController._instance.SetSubtitles(chargeAttackText, 4);
    }

    //Stop texts
    public void StopTexts()
    {
        // A pending TextIsPlaying release still runs, so textIsPlaying clears on time.
        audioSource.Stop();
        if (IsInvoking("StartTexts"))
        {
            CancelInvoke("StartTexts");
        }
    }

    //Set final text
    public void SetFinalWillardTalk()
    {
        // Without a final clip, neither audio nor subtitle is shown.
        if(finalTalkAudio != null)
        {
            audioSource.PlayOneShot(finalTalkAudio);
            CheckLoadingTexts();
            TipBoxController._instance.SetSubtitles(finalTalkText, 4);
        }
    }

    //Check if language changed
    void CheckLoadingTexts()
    {
        // Unlike LoadTexts, this needs DataContainer._instance to exist.
        if (currentLanguage != DataContainer._instance.UsedLanguage)
        {
            currentLanguage = DataContainer._instance.UsedLanguage;
            LoadTexts();
            // Lines left from the old language are dropped, so the list refills in the new one.
            unusedDownTexts.Clear();
        }
    }
}

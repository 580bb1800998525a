/*
 * Plays a subtitle sequence read from an XML asset. ActiveDialog waits delay seconds, then Active
 * parses the lines for the current language, starts the audio and schedules ShowText. ShowText
 * shows one person and text pair through TipBoxController and reschedules itself with the next
 * wait from textsTimeShowing. Stop cancels pending steps, clears the subtitles and can stop the
 * audio.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class DialogTextsController : MonoBehaviour
{
    public float delay;
    [Header("Audio")]
    public AudioSource audioSource;
    [Header("Settings")]
    public TextAsset dialogXML;

    private int textId;
    public List<float> textsTimeShowing = new List<float>();
    private List<string> persons = new List<string>();
    private List<string> texts = new List<string>();

    public bool clearText = true;

    public void ActiveDialog() {
       
        Invoke("Active", delay);
    }

    private void Active() {

        LoadText();

        // The first entry of textsTimeShowing is the wait before the first line, since textId
        // starts at 0.
        Invoke("ShowText", textsTimeShowing[textId]);
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    public void Stop(bool stopAudio)
    {
        if (IsInvoking("Active"))
        {
            CancelInvoke("Active");
        }

        if (TipBoxController._instance != null)
        {
            TipBoxController._instance.SetSubtitles(string.Empty, 0.1f);
        }

        if (stopAudio || clearText)
        {
            if (IsInvoking("ShowText"))
            {
                CancelInvoke("ShowText");
            }

        }

        if (stopAudio && audioSource != null)
        {
            audioSource.Stop();
        }
    }

    /// <summary>
    /// Adds a person and text for each DialogText child of every element named after the language,
    /// using English when there is no DataContainer. Repeated calls append again, because the lists
    /// are never cleared. The returned list stays empty.
    /// </summary>
    public List<string> LoadText() {
        List<string> stringsFromXML = new List<string>();

        XmlDocument langDoc = new XmlDocument();
        langDoc.LoadXml(dialogXML.text);
        string usedLanguage = "English";
        if (DataContainer._instance!=null)
        {
            usedLanguage = DataContainer._instance.UsedLanguage;

        }

        XmlNodeList nodeList_Lang = langDoc.GetElementsByTagName(usedLanguage);

        foreach (XmlNode node_Lang in nodeList_Lang)
        {
            XmlNodeList nodeList = node_Lang.ChildNodes;

            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].Name == "DialogText")
                {
                    persons.Add(nodeList[i].Attributes["person"].InnerText);
                    texts.Add(nodeList[i].Attributes["text"].InnerText);
                }
            }
        }

        return stringsFromXML;
    }

    void ShowText()
    {
        if (textId < textsTimeShowing.Count - 1)
        {
            // If either part is empty, the box is blanked instead of showing a lone colon.
            if (persons[textId] != string.Empty && texts[textId] != string.Empty)
            {
                TipBoxController._instance.SetSubtitles(persons[textId] + ": \n" + texts[textId], 0);
            }
            else
            {
                TipBoxController._instance.SetSubtitles(string.Empty, 0);

            }
            textId++;
            Invoke("ShowText", textsTimeShowing[textId]);
        }
        else
        {
            TipBoxController._instance.SetSubtitles(string.Empty);
        }
    }
}

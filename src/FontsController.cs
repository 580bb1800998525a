/*
 * Swaps the font of every listed Text component: ChangeFont picks notNormal when the language
 * string is exactly "Russian" and fontNormal otherwise, skipping null entries or a null font.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FontsController : MonoBehaviour {

    public Font fontNormal;
    public Font notNormal;
    public List<Text> texts = new List<Text>();

    public void ChangeFont(string usedLang) {
        if (usedLang == "Russian") {
            ChangeTextFont(notNormal);
        } else {
            ChangeTextFont(fontNormal);
        }
    }

    void ChangeTextFont(Font fnt) {
        foreach (Text t in texts) {
            if(t != null && fnt != null) {
                t.font = fnt;
            }            
        }
    }

}

/*
 * A second trigger around a talking NPC: entering lets its subtitles show and shows the current
 * line at once; leaving hides them and blocks further lines.
 */
using UnityEngine;

public class NPCTipBox : MonoBehaviour
{
    public NPCTalking npcTalking;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            npcTalking.canSetText = true;

            //Set text
            if (npcTalking.isTalking && npcTalking.currentText!=string.Empty)
            {
                TipBoxController._instance.SetSubtitles(npcTalking.currentText);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            npcTalking.canSetText = false;
            TipBoxController._instance.HideSubtitles();
        }
    }
}

/*
 * Trigger or start-up hook that sends one MusicBox command chosen by state: fade down, fade up
 * with an optional clip, switch world music, swap with a fade, or replace a stored clip without
 * changing playback. CheckState runs at Start when atStart is set, and timeToActive seconds after
 * each player entry.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

    public MusicBox musicBox;

    public enum State 
    {
        onMusic = 0,
        offMusic = 1,
        darkWorldMusic = 2,
        normalWorldMusic = 3,
        onMusicWithTurnOff = 4,
        onlyClipDarkChange = 5,
        onlyClipNormalChange = 6
    }

    public State state;

    public AudioClip myAudio;

    public bool destroy;
    public bool atStart;

    public float timeToActive;

    void Start()
    {
        if(atStart)
        {
            CheckState();
		}
          
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            Invoke("CheckState", timeToActive);
        }
    }

    void CheckState()
    {
        if(state == State.offMusic)
        {
            musicBox.TurnDown();
        }
        else if (state == State.onMusic)
        {
            musicBox.TurnUp(myAudio);
        }
        else if(state == State.darkWorldMusic)
        {
            musicBox.ChangeToDarkWorldMusic();
        }
        else if(state == State.normalWorldMusic)
        {
            musicBox.ChangeToNormalWorldMusic();
        }
        else if(state == State.onMusicWithTurnOff)
        {
            musicBox.TurnUpWithTurnDownPrevious(myAudio);
        }
        else if(state == State.onlyClipDarkChange)
        {
            musicBox.ChangeClip(myAudio,true);
        }
        else if(state == State.onlyClipNormalChange)
        {
            musicBox.ChangeClip(myAudio,false);
        }
    
        // Destroying only this component stops later triggers; without destroy, every player entry
        // schedules another call.
        if(destroy)
        {
            Destroy(this);
        }
    }
}

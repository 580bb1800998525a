/*
 * Restores a level's saved state when a checkpoint is loaded. LoadCheckpoint applies every
 * checkpoint up to the requested id, marks NPCs from GameManager's talked list, moves the
 * Player-tagged object to the checkpoint's pose and picks the world music. ApplyCheckpoint replays
 * GameManager's toggledObjects dictionary onto each checkpoint's ToggleObjects, SavedObject and
 * LockedDoor components, so saved keys must match those components' id fields. The static
 * _instance is assigned in Start, so other scripts can reach it only after this object has
 * started.
 */
using SmartFPController;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager _instance;

    public FirstPersonController firstPersonController;
    private Transform playerTransform;

    public int levelId = -1;

    /// <summary>
    /// Both the array index and Checkpoint.id pick a checkpoint, and LoadCheckpoint reads
    /// checkpoints[checkpointId], so each checkpoint's id is expected to equal its index.
    /// </summary>
    public Checkpoint[] checkpoints = new Checkpoint[3];

    public List<NPCTalking> npcWithTalk = new List<NPCTalking>();

    [HideInInspector]
    public int currentCheckpointId = -1;

    private void Start()
    {
        _instance = this;
    }

    #region Scene loading
    // load checkpint by Id
    public void LoadCheckpoint(int checkpointId)
    {
        // Checkpoints are applied in array order whenever their id is at or below the target, so
        // changes from earlier checkpoints are replayed too. Example: with ids 0, 1, 2 and
        // checkpointId 1, checkpoint 0 and then checkpoint 1 are applied, leaving
        // currentCheckpointId at 1.
        for (int i = 0; i < checkpoints.Length; i++)
        {
            if (checkpoints[i].id <= checkpointId)
            {
                ApplyCheckpoint(checkpoints[i]);
                currentCheckpointId = checkpoints[i].id;
            }
        }

        TalkedNPC();

        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

        // From here on checkpointId is used as an array index, so it must lie in 0 to
        // checkpoints.Length - 1.
        checkpoints[checkpointId].ToggleLoadedAssets();

        // TMP2 runs before the player is moved and TMP runs after; both calls are skipped when no
        // controller is assigned.
        if (firstPersonController != null)
            firstPersonController.TMP2();

        playerTransform.position = checkpoints[checkpointId].playerTransform.position;
        playerTransform.rotation = checkpoints[checkpointId].playerTransform.rotation;

        if (firstPersonController != null)
            firstPersonController.TMP();

        // music
        MusicBox _music = FindObjectOfType<MusicBox>();
        // Only the loaded checkpoint's normalWorld flag decides the music, and FindObjectOfType
        // uses whichever MusicBox it finds in the scene.
        if (checkpoints[checkpointId].normalWorld)
            _music.ChangeToNormalWorldMusic();
        else
            _music.ChangeToDarkWorldMusic();
    }

    // function that apply checkpoint
    private void ApplyCheckpoint(Checkpoint checkpoint)
    {
        checkpoint.ToggleConstObjects();

        checkpoint.triggerEntered = true;

        Dictionary<int, bool> toggledObjects = GameManager._instance.toggledObjects;

        // Every saved id is compared against every toggle object of the checkpoint, so the cost is
        // saved entries times objects.
        foreach (KeyValuePair<int, bool> kvp in toggledObjects)
        {
            foreach (GameObject c in checkpoint.toggleObjects)
            {
                if (c.GetComponent<ToggleObjects>())
                {
                    ToggleObjects _comp = c.GetComponent<ToggleObjects>();

                    // On a matching id, actionUsed takes the saved value and Toggle is replayed
                    // only when that value is true.
                    if (_comp.id == kvp.Key)
                    {
                        _comp.actionUsed = kvp.Value;

                        if (_comp.actionUsed)
                        {
                            _comp.Toggle();
                        }
                    }

                    // This runs for every ToggleObjects, matched or not, so its trigger will not
                    // fire again when the player enters it.
                    _comp.actionUsed = true;
                }
                else if (c.GetComponent<SavedObject>())
                {
                    SavedObject _comp = c.GetComponent<SavedObject>();

                    if (_comp.id == kvp.Key)
                    {
                        // The saved bool is the object's active state, as recorded earlier by
                        // SavedObject.
                        _comp.gameObject.SetActive(kvp.Value);
                    }
                }
                else if (c.GetComponent<LockedDoor>())
                {
                    LockedDoor _comp = c.GetComponent<LockedDoor>();

                    // Only doors of type activeObject take saved data; doors of any other type are
                    // left as they are.
                    if (_comp.type == LockedDoor.Type.activeObject)
                    {
                        if (_comp.id == kvp.Key) // door
                        {
                            _comp.ApplySavings();
                        }
                    }
                }
               
            }
        }

        // With no saved ids the loop above never runs, so its triggers are disarmed here as well.
        foreach (GameObject c in checkpoint.toggleObjects)
        {
            if (c.GetComponent<ToggleObjects>())
            {
                c.GetComponent<ToggleObjects>().actionUsed = true;
            }
        }
    }

    // indicates that npc already was talk
    private void TalkedNPC()
    {
        // Each id in GameManager's talkedWithNPC marks the matching NPCs in npcWithTalk; ids
        // without a match are ignored, and duplicate ids just set talked again.
        List<int> npcList = GameManager._instance.talkedWithNPC;
        foreach (int npcId in npcList)
        {
            foreach (NPCTalking talkedNpc in npcWithTalk)
            {
                if (talkedNpc.id == npcId)
                {
                    talkedNpc.talked = true;
                }
            }
        }
    }
    #endregion
}

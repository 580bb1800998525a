/*
 * Plays first-person arm animations for looking at masks and cloth, reached through the static
 * _instance set in Start. Each Play method enables the needed mask renderer, sets the vignetting
 * and black-screen flags, fires an Animator trigger through SetAnimation and stores a callback.
 * The public SetBlackScreen and EndAnimation are later steps that undo this. EndAnimation hides
 * everything, runs the callback and restores the camera near plane, but only while the player
 * state is normal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ArmsController : MonoBehaviour
{
    public static ArmsController _instance;

    public GameObject armsObject;

    Animator animator;
    UnityAction actionOnEndAniamtion;

    bool setBlackScreen;
    bool setVignetting;

    float startCameraNear;

    [HideInInspector]
    public bool isCultistMask;

    [HideInInspector]
    public bool isTerrorMask = true;

    public List<MeshRenderer> clothes = new List<MeshRenderer>();

    public SkinnedMeshRenderer faceOfTerrorMask;
    public MeshRenderer secondMask;
    public MeshRenderer jonathanMask;
    public MeshRenderer cultistMask;



    void Start()
    {
        _instance = this;

        if (animator == null)
            animator = GetComponent<Animator>();

        // Saved so EndAnimation can restore the near plane after SetAnimation lowers it to 0.01.
        startCameraNear = Camera.main.nearClipPlane;
    }


    public void PlayTakeDownMask(UnityAction action)
    {
        if (isTerrorMask)
            faceOfTerrorMask.enabled = true;
        else
            secondMask.enabled = true;

        setBlackScreen = true;
        SetAnimation("TakeDown");

        // The callback runs in EndAnimation; TakeCard and Afraid clear it so a previous callback
        // is not run again.
        actionOnEndAniamtion = action;

        BlackScreen._instance.Fade(3f, 0f);
    }

    public void PlayTakeCard()
    {
        SetAnimation("TakeCard");

        actionOnEndAniamtion = null;
    }

    public void PlayAfraid()
    {
        SetAnimation("Afraid");
        actionOnEndAniamtion = null;
    }

    public void PlayTakeUpMask(UnityAction action)
    {
        if (isTerrorMask)
            faceOfTerrorMask.enabled = true;
        else
            secondMask.enabled = true;

        setBlackScreen = true;
        SetAnimation("TakeUp");

        actionOnEndAniamtion = action;
    }


    public void PlayWatchMask(UnityAction action, bool eyeMask)
    {
        PlotController._instance.Vignetting(0.3f);
        setVignetting = true;

        if (!eyeMask)
        {
            if (!isCultistMask)
                jonathanMask.enabled = true;
            else
                cultistMask.enabled = true;               
            
            SetAnimation("WatchJonathanMask");
        }
        else
        {
            if(isTerrorMask)
                faceOfTerrorMask.enabled = true;
            else
                secondMask.enabled = true;

            SetAnimation("WatchEyeMask");
        }

        actionOnEndAniamtion = action;
        setBlackScreen = true;
    }

    public void PlayWatchCloth(UnityAction action)
    {
        PlotController._instance.Vignetting(0.3f);
        setVignetting = true;

        SetAnimation("WatchCloth");

        actionOnEndAniamtion = action;
        setBlackScreen = true; 
    }   


    void SetAnimation(string animationTriggerName)
    {
        if (animator != null)
        {
            // Item 13 decides whether the arm clothes render during the animation; EndAnimation
            // always hides them again.
            if (ItemsDB._instance.CheckCollectedItem(13))
                ToggleClothes(true);
            else
                ToggleClothes(false);


            armsObject.SetActive(true);
            // A 0.01 near plane lets geometry very close to the camera, such as the arms, still
            // render.
            ChangeCameraNear(0.01f);
            animator.SetTrigger(animationTriggerName);
        }
    }

    void ToggleClothes(bool enable)
    {
        foreach (var cloth in clothes)
            if (cloth != null)
                cloth.enabled = enable;
    }

    public void SetBlackScreen()
    {
        // The mask and cloth animations set the flag and nothing here clears it, so once set it
        // stays true for later TakeCard or Afraid runs too.
        if (setBlackScreen)
            BlackScreen._instance.Fade(3f, 1f);
    }


    public void EndAnimation()
    {
        // Outside the normal player state the call does nothing, leaving the arms, masks and near
        // plane as they are.
        if (GameManager._instance.playerState == GameManager.PlayerState.normal)
        {
            ToggleClothes(false);

            if(setVignetting)
            {
                PlotController._instance.Vignetting(0f);
                setVignetting = false;
            }

            if (faceOfTerrorMask.enabled)
                faceOfTerrorMask.enabled = false;
            if (jonathanMask.enabled)
                jonathanMask.enabled = false;
            if(cultistMask.enabled)
                cultistMask.enabled = false;
            if (secondMask.enabled)
                secondMask.enabled = false;

            armsObject.SetActive(false);

            // The callback runs after the arms are hidden but before the fade and the near-plane
            // restore.
            if (actionOnEndAniamtion != null)
                actionOnEndAniamtion.Invoke();
            if (setBlackScreen)
                BlackScreen._instance.Fade(3f, 0f);

            ChangeCameraNear(startCameraNear);
            animator.SetTrigger("T-Pose");

            PausePanelController._instance.canOpenPausePanel = true;
        }
    }

    void ChangeCameraNear(float nearValue)
    {
        Camera.main.nearClipPlane = nearValue;
    }


    public void Deactive()
    {
        armsObject.SetActive(false);
        // Stopping the animator and deactivating its object leave the arms unusable until
        // something turns that object back on.
        animator.Stop();
        animator.gameObject.SetActive(false);
    }
}

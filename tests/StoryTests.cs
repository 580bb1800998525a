/*
 * Builds small story events from inactive objects, points and stopped animators around a fresh
 * level. Each test then walks into a zone, activates the event or calls its animation-event
 * methods, and checks the result at set times. The checks cover the player's lock state, where the
 * camera is parented and pointed, the black screen, animator triggers, effects on the camera,
 * saved levels and requested scenes. The constructor lets the level run 2.5 s before each test so
 * that events start from a settled player. PlayerLocked and PlayerFree both read the same three
 * switches: the first-person controller, the ray and the cursor image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTests : GameTest
{
    readonly LevelScene level;

    public StoryTests()
    {
        level = new LevelScene();
        // Each test gets this level already 2.5 s into its run.
        GameLoop.Run(2.5f);
    }

    static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
    {
        // Fails when the two points are at least within apart, default 0.01, and prints both to
        // three decimals.
        Assert.True(Vector3.Distance(expected, actual) < within, string.Format("{0:F3} {1:F3} {2:F3} expected, {3:F3} {4:F3} {5:F3} found", expected.x, expected.y, expected.z, actual.x, actual.y, actual.z));
    }

    /// <summary>
    /// PlayerLocked needs all three switches off and PlayerFree needs all three on, so a state with
    /// only some switched off satisfies neither.
    /// </summary>
    bool PlayerLocked { get { return !level.fpc.enabled && !level.ray.enabled && !level.cursor.cursorImg.enabled; } }
    bool PlayerFree { get { return level.fpc.enabled && level.ray.enabled && level.cursor.cursorImg.enabled; } }
    /// <summary>
    /// Alpha of the level's black screen group; 1 means fully black.
    /// </summary>
    float Black { get { return level.blackScreen.GetComponent<CanvasGroup>().alpha; } }

    /// <summary>A place of the scene: an empty object.</summary>
    static Transform Point(string name, Vector3 position, Transform parent = null)
    {
        Transform t = Host.Add<Transform>(name, parent);
        t.position = position;
        return t;
    }

    /// <summary>An object of the scene that starts inactive.</summary>
    static GameObject Hidden(string name)
    {
        GameObject go = Host.Add<Transform>(name, null).gameObject;
        go.SetActive(false);
        return go;
    }

    /// <summary>An animator of the scene that is not playing yet.</summary>
    static Animator Still(string name, Vector3 position)
    {
        Animator animator = Host.Add<Animator>(name, null);
        animator.transform.position = position;
        // Disabled so that a test can tell when an event switches the animator on.
        animator.enabled = false;
        return animator;
    }

    [Fact]
    public void ATriggerCutsceneLocksThePlayerFollowsItsCameraShowsItsLinesAndGivesControlBackAtItsLastFrame()
    {
        CadrsController cutscene = Zone<CadrsController>("Cutscene");
        cutscene.type = CadrsController.Type.onTrigger;
        cutscene.blackScreen = level.blackScreen;
        cutscene.cameraEffectsChanger = cutscene.gameObject.AddComponent<CameraEffectsChanger>();
        cutscene.ambientChanger = cutscene.gameObject.AddComponent<AmbientChanger>();
        cutscene.ambientChanger.ambientColor = Color.red;
        cutscene.animator = Host.Add<Animator>("Cutscene camera", cutscene.transform);
        cutscene.animator.transform.position = new Vector3(5f, 2f, 5f);
        cutscene.animator.enabled = false;
        CutsceneEndEvent lastFrame = cutscene.animator.gameObject.AddComponent<CutsceneEndEvent>();
        DialogTextsController dialog = cutscene.dialogController = cutscene.gameObject.AddComponent<DialogTextsController>();
        dialog.dialogXML = Resources.Load<TextAsset>("Xmls/Dialog");
        dialog.textsTimeShowing = new List<float> { 0.5f, 2f, 2f, 1f };
        // The actors appear for the cutscene and play their timed triggers.
        GameObject actors = Hidden("Actors");
        cutscene.activatedObjectDuringCutscene = actors;
        CutsceneAnimationController timeline = actors.AddComponent<CutsceneAnimationController>();
        timeline.animator = actors.AddComponent<Animator>();
        timeline.currentStates = new List<StateSettings> { new StateSettings { triggerName = "Talk", invokeTime = 1f }, new StateSettings { triggerName = "Leave", invokeTime = 2f } };
        // The first state also blends in a layer and wakes another animator after the second has begun.
        timeline.currentStates[0].layerId = 1;
        timeline.currentStates[0].returnWeightTime = 1.5f;
        Animator other = timeline.currentStates[0].otherAnimator = Still("Other actor", Vector3.zero);
        timeline.currentStates[0].invokeOtherAnimatorTime = 2.5f;
        // Hidden until the cutscene ends; the check after the end shows it switched on.
        GameObject door = cutscene.activatedObjectAfterCutscene = Hidden("Door");
        Color ambient = RenderSettings.ambientLight;
        Vector3 eyes = level.camera.transform.localPosition;
        BeautifyEffect.Beautify beautify = level.camera.GetComponent<BeautifyEffect.Beautify>();
        float contrast = beautify.contrast;
        cutscene.gameObject.SetActive(true);

        // Entering the zone locks the player, sets the near clip plane to 0.01, switches the
        // ambient colour to red and sets the contrast to 1.249 straight away.
        Walk(0.5f);
        Assert.True(PlayerLocked);
        Assert.Equal(0.01f, level.camera.nearClipPlane);
        Assert.Equal(Color.red, RenderSettings.ambientLight);
        Assert.Equal(1.249f, beautify.contrast);
        GameLoop.Run(2f);
        Near(new Vector3(5f, 2f, 5f), level.camera.transform.position);
        Assert.True(actors.activeSelf);
        GameLoop.Run(0.5f);
        Assert.Equal("Person 0: \nDialog line 0", level.tipBox.tipBox.text);
        GameLoop.Run(2f);
        Assert.Equal("Person 1: \nDialog line 1", level.tipBox.tipBox.text);
        GameLoop.Run(1f);
        // The two triggers, with invoke times of 1 and 2 s, have fired by 5.5 s after the walk.
        Assert.Equal(new[] { "Talk", "Leave" }, timeline.animator.Triggers);

        lastFrame.EndCutsceneInLastFrame();
        GameLoop.Run(1.5f);
        // 1.5 s after the end call the screen is black, the layer weight has returned to 0 and the
        // other animator is on, but the player stays locked.
        Assert.Equal(1f, Black);
        Assert.True(other.enabled);
        Assert.Equal(0f, timeline.animator.GetLayerWeight(1));
        Assert.True(PlayerLocked);
        GameLoop.Run(0.6f);
        // Control returns 2.1 s after the end call, with ambient colour, contrast and the camera's
        // local position restored, the actors hidden and the door shown.
        Assert.True(PlayerFree);
        Assert.Equal(string.Empty, level.tipBox.tipBox.text);
        Assert.Equal(ambient, RenderSettings.ambientLight);
        Assert.Equal(contrast, beautify.contrast);
        Near(eyes, level.camera.transform.localPosition);
        Assert.False(actors.activeSelf);
        Assert.True(door.activeSelf);
        Assert.True(level.pause.canOpenPausePanel);

        // Played again without a black screen, the animation's own end call frees the player too.
        cutscene.setBlackScreen = false;
        cutscene.blackScreen = null;
        // A delay of 0 restarts the same cutscene.
        cutscene.ActiveCutscene(0f);
        GameLoop.Run(0.5f);
        Assert.True(PlayerLocked);
        lastFrame.EndCutsceneInLastFrameWhenSkip();
        GameLoop.Step();
        // With no black screen the skip end call frees the player within one step instead of after
        // the 2.1 s fade.
        Assert.True(PlayerFree);
    }

    [Fact]
    public void AStartCutsceneEndsAfterItsTimeAndLoadsItsScene()
    {
        // The saved level is set to "1_Piwnica" first, so the final check proves the cutscene
        // saved the new one.
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("1_Piwnica");
        GameObject sleeping = Hidden("Cutscene");
        CadrsController cutscene = sleeping.AddComponent<CadrsController>();
        cutscene.blackScreen = level.blackScreen;
        cutscene.animator = Host.Add<Animator>("Cutscene camera", cutscene.transform);
        cutscene.animator.transform.position = new Vector3(3f, 2f, 3f);
        cutscene.timeToEndCutscene = 4f;
        cutscene.sceneLoader = sleeping.AddComponent<SceneLoader>();
        cutscene.sceneLoader.type = SceneLoader.Type.none;
        cutscene.sceneLoader.loadedLevelName = "2_Mieszkanie2";

        sleeping.SetActive(true);
        // Black and locked right after activation, before any step runs.
        Assert.Equal(1f, Black);
        Assert.True(PlayerLocked);
        GameLoop.Run(0.1f);
        Near(new Vector3(3f, 2f, 3f), level.camera.transform.position);
        // timeToEndCutscene is 4, yet 5.9 s in there is still no scene request.
        GameLoop.Run(5.8f);
        Assert.Equal(1f, Black);
        Assert.Empty(SceneManager.Requests);
        GameLoop.Run(2.2f);
        // By 8.1 s the loading screen is requested and the saved level is now loadedLevelName.
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
        Assert.Equal("2_Mieszkanie2", new PlayerPrefsSettings().GetSavedLevel());
    }

    [Fact]
    public void AClickedCutsceneIsSkippedWithEscapeAfterAKeyShowsTheHint()
    {
        BoxCollider box = Host.Add<BoxCollider>("Cutscene", null);
        box.gameObject.SetActive(false);
        box.transform.position = new Vector3(0f, 1.7f, 2f);
        CadrsController cutscene = box.gameObject.AddComponent<CadrsController>();
        cutscene.type = CadrsController.Type.onRayHit;
        cutscene.blackScreen = level.blackScreen;
        cutscene.animator = Host.Add<Animator>("Cutscene camera", cutscene.transform);
        cutscene.skipController = box.gameObject.AddComponent<SkipController>();
        CanvasGroup hint = cutscene.skipController.canvasGroup = Host.Add<CanvasGroup>("Skip hint", level.canvas);
        hint.gameObject.SetActive(false);
        GameObject skipped = cutscene.activatedObjectWhenSkip = Hidden("Shown on skip");
        box.gameObject.SetActive(true);
        GameLoop.Step();

        // Press, step and release make a click on the box ahead, starting the onRayHit cutscene.
        GameLoop.PressMouse(0);
        GameLoop.Step();
        GameLoop.ReleaseMouse(0);
        Assert.True(PlayerLocked);
        GameLoop.Run(2.1f);
        // The pause panel cannot open during the cutscene, so the Escape taps below go to the skip
        // controller.
        Assert.False(level.pause.canOpenPausePanel);
        // The first key only shows the hint; Escape skips once the hint is up.
        GameLoop.Tap(KeyCode.Escape);
        Assert.True(hint.gameObject.activeSelf);
        GameLoop.Run(0.2f);
        Assert.False(cutscene.skipController.skipped);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        Assert.Equal(1f, Black);
        Assert.True(PlayerLocked);
        GameLoop.Run(0.6f);
        Assert.True(PlayerFree);
        Assert.True(skipped.activeSelf);
        // The pause panel is allowed again after the skip, but none of the Escape taps opened it.
        Assert.True(level.pause.canOpenPausePanel);
        Assert.False(level.pause.pausePanel.activeSelf);
    }

    [Fact]
    public void ACalledCutsceneHandsOverToThePlayerAnimationWhichFreesThePlayerAtItsEnd()
    {
        GameObject sleeping = Hidden("Cutscene");
        CadrsController cutscene = sleeping.AddComponent<CadrsController>();
        cutscene.type = CadrsController.Type.viaScript;
        cutscene.blackScreen = level.blackScreen;
        cutscene.animator = Host.Add<Animator>("Cutscene camera", cutscene.transform);
        cutscene.timeToEndCutscene = 3f;
        PlayerAnimation body = cutscene.playerAnimation = Host.Add<PlayerAnimation>("Body animation", null);
        body.animator = body.gameObject.AddComponent<Animator>();
        body.animator.enabled = false;
        body.animationBodyHead = Host.Add<Transform>("Head", body.transform);
        body.animationBodyHead.position = new Vector3(1f, 1.5f, 1f);
        GameObject after = body.activatedObjectAfterAnimation = Hidden("After");
        sleeping.SetActive(true);

        // A delay of 1 s before the cutscene starts; 1.1 s in the camera sits at the cutscene
        // animator.
        cutscene.ActiveCutscene(1f);
        GameLoop.Run(1.1f);
        Near(Vector3.zero, level.camera.transform.position - cutscene.animator.transform.position);
        GameLoop.Run(4f);
        // 5.1 s in, past the 3 s end time counted from the start, the body animation is running
        // with motion blur on and the camera at the head point (1, 1.5, 1), with the player still
        // locked.
        Assert.True(body.animator.enabled);
        Assert.True(level.camera.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>().enabled);
        Near(new Vector3(1f, 1.5f, 1f), level.camera.transform.position);
        Assert.True(PlayerLocked);

        body.UnlockPlayer();
        GameLoop.Step();
        Assert.True(PlayerFree);
        Assert.True(after.activeSelf);
        // Unity's overloaded == reports a destroyed component as null, so the body object is gone
        // after UnlockPlayer; Assert.Null on the reference would not show that.
        Assert.True(body == null);
        Assert.False(level.camera.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>().enabled);
    }

    [Fact]
    public void TheLevelIntroAnimationHoldsThePlayerUntilItsLastFrameThenPlaysItsPlot()
    {
        GameObject intro = Hidden("Intro");
        Plot plot = intro.AddComponent<Plot>();
        plot.id = 0;
        AnimationInitially animation = intro.AddComponent<AnimationInitially>();
        animation.cameraControll = level.cameraControll;
        animation.cursorController = level.cursor;
        animation.animator = Host.Add<Animator>("Camera animator", null);
        animation.animatorController = new RuntimeAnimatorController();
        // With isPlot set, the plot on the same object (id 0) is reached when the animation ends.
        animation.isPlot = true;
        intro.SetActive(true);
        GameLoop.Run(2f);
        Assert.False(level.fpc.enabled);
        Assert.False(level.cursor.cursorImg.enabled);
        Assert.True(animation.animator.enabled);

        // Simulates the animation's last-frame event on the component that the intro put on the
        // animator.
        animation.animator.GetComponent<AnimationInitiallyEnd>().ActiveCamera();
        GameLoop.Step();
        Assert.True(level.fpc.enabled);
        Assert.False(animation.animator.enabled);
        Assert.Null(animation.animator.GetComponent<AnimationInitiallyEnd>());
        // One step later the controller is back on, the animator is off, the end component is
        // removed and plot 0 is reached; ray and cursor follow within 3 s.
        Assert.True(GameManager._instance.ReachedPlot(0));
        GameLoop.Run(3f);
        Assert.True(PlayerFree);
    }

    [Fact]
    public void FindingAmandaTakesTheCameraToItsHeadStartsAmandaDarkensAndStartsTheNextCutscene()
    {
        FindingAmandaEvent finding = Zone<FindingAmandaEvent>("Finding Amanda");
        AudioSource sound = finding.gameObject.AddComponent<AudioSource>();
        sound.playOnAwake = false;
        sound.clip = Resources.Load<AudioClip>("Audio/Finding Amanda");
        finding.cameraTransform = level.camera.transform;
        finding.animator = Still("Jonathan body", new Vector3(0f, 0f, 3f));
        finding.animationHead = Point("Head", new Vector3(0f, 1.6f, 3f), finding.animator.transform);
        finding.displacmentPoint = Point("Stand", new Vector3(0f, 0f, 5f));
        finding.amanda = Still("Amanda", new Vector3(2f, 1.6f, 8f));
        finding.headTargert = finding.amanda.transform;
        finding.player = level.player.transform;
        finding.beautify = level.camera.GetComponent<BeautifyEffect.Beautify>();
        GameObject next = finding.cadrsController = Hidden("Next cutscene");
        finding.gameObject.SetActive(true);

        Walk(0.3f);
        Assert.True(PlayerLocked);
        Assert.False(level.pause.canOpenPausePanel);
        // The camera is parented to animationHead, so it follows the body animation.
        Assert.Equal(finding.animationHead, level.camera.transform.parent);
        Assert.True(finding.animator.enabled);
        Assert.True(sound.isPlaying);
        // Player z at the start, used to show the move toward displacmentPoint at z 5.
        float z = level.player.transform.position.z;
        GameLoop.Run(4f);
        // Amanda gets the "Start" trigger within 4 s.
        Assert.Equal(new[] { "Start" }, finding.amanda.Triggers);
        GameLoop.Run(4f);
        Assert.Equal(1f, Black);
        Assert.True(finding.beautify.sepia);
        Near((finding.amanda.transform.position - level.camera.transform.position).normalized, level.camera.transform.forward, 0.05f);
        // By 8 s the screen is black, sepia is on, the camera faces the amanda animator within
        // 0.05 and the player has moved more than 0.5 forward.
        Assert.True(level.player.transform.position.z > z + 0.5f);
        Assert.False(next.activeSelf);
        GameLoop.Run(2f);
        // The next cutscene object appears only after 10 s.
        Assert.True(next.activeSelf);
    }

    [Fact]
    public void TheEndCutsceneTakesTheCameraThenStartsAmandaTheDoorAndTheBlackCanvasInTurn()
    {
        EndCutsceneController end = Zone<EndCutsceneController>("End cutscene");
        AudioSource sound = end.gameObject.AddComponent<AudioSource>();
        sound.enabled = false;
        end.cameraTransform = level.camera.transform;
        end.animator = Still("Jonathan body", new Vector3(0f, 0f, 3f));
        end.animationHead = Point("Head", new Vector3(0f, 1.6f, 3f), end.animator.transform);
        end.displacmentPoint = Point("Stand", new Vector3(0f, 0f, 5f));
        end.amanda = Still("Amanda", new Vector3(2f, 1.6f, 8f));
        end.headTargert = end.amanda.transform;
        end.doorAnimator = Still("Door", new Vector3(0f, 1f, 9f));
        end.player = level.player.transform;
        GameObject canvas = end.canvas = Hidden("Black canvas");
        end.gameObject.SetActive(true);

        Walk(0.3f);
        Assert.True(PlayerLocked);
        Assert.Equal(end.animationHead, level.camera.transform.parent);
        Assert.True(sound.enabled);
        GameLoop.Run(4f);
        Assert.True(end.amanda.enabled);
        Assert.False(end.doorAnimator.enabled);
        // The door animator starts between 4 and 6.5 s, after Amanda.
        GameLoop.Run(2.5f);
        Assert.True(end.doorAnimator.enabled);
        Assert.False(canvas.activeSelf);
        GameLoop.Run(7.5f);
        // The black canvas appears by 14 s, with the camera facing the amanda animator.
        Assert.True(canvas.activeSelf);
        Near((end.amanda.transform.position - level.camera.transform.position).normalized, level.camera.transform.forward, 0.05f);
    }

    [Fact]
    public void AtAmandasDoorThePlayerIsLockedTurnedAndMovedThenJonathanAndTheCutsceneTimelineStart()
    {
        GameObject sleeping = Hidden("Amanda door");
        AmandaDoorEvent door = sleeping.AddComponent<AmandaDoorEvent>();
        door.cameraTransform = level.camera.transform;
        door.player = level.player.transform;
        door.displacmentPoint = Point("Stand", new Vector3(3f, 0f, 3f));
        door.headTargert = Point("Amanda's head", new Vector3(0f, 1.7f, 6f));
        door.animator = Still("Amanda", new Vector3(0f, 0f, 6f));
        door.followingPoint = Point("Look", new Vector3(0f, 1.7f, 6f));
        door.jonathanAnimator = Still("Jonathan", new Vector3(1f, 0f, 4f));
        door.cadrsController = Hidden("Cutscene");
        door.cac = door.cadrsController.AddComponent<CutsceneAnimationController>();
        // cac starts disabled; the "Talk" in the final trigger list shows it ran only after the
        // event began it.
        door.cac.enabled = false;
        door.cac.animator = door.jonathanAnimator;
        door.cac.currentStates = new List<StateSettings> { new StateSettings { triggerName = "Talk", invokeTime = 1f } };
        sleeping.SetActive(true);

        GameLoop.Run(2.1f);
        Assert.True(PlayerLocked);
        Assert.False(level.pause.canOpenPausePanel);
        // 2.1 s after activation the player is locked and turned to face +z within 0.05.
        Near(Vector3.forward, level.camera.transform.forward, 0.05f);
        GameLoop.Run(4f);
        Assert.True(door.animator.enabled);
        Assert.False(door.cadrsController.activeSelf);
        GameLoop.Run(10f);
        Assert.True(door.cadrsController.activeSelf);
        // By 16.1 s the cutscene object is active and Jonathan received "SetIdle" and then cac's
        // "Talk"; the player has moved past x 0.5 toward x 3.
        Assert.Equal(new[] { "SetIdle", "Talk" }, door.jonathanAnimator.Triggers);
        Assert.True(level.player.transform.position.x > 0.5f);
    }

    [Fact]
    public void InTheCribCutsceneThePlayerIsMovedToItsPointThenTheCameraLetsGoAndTurnsToTheRoom()
    {
        GameObject sleeping = Hidden("Crib cutscene");
        CadrsController cutscene = sleeping.AddComponent<CadrsController>();
        cutscene.blackScreen = level.blackScreen;
        cutscene.animator = Host.Add<Animator>("Cutscene camera", sleeping.transform);
        cutscene.animator.transform.position = new Vector3(0f, 1f, 1f);
        CribEvent crib = sleeping.AddComponent<CribEvent>();
        crib.cadrsController = cutscene;
        crib.playerTransform = level.player.transform;
        crib.playerCameraTransform = level.camera.transform;
        crib.animationBody = Point("Body", Vector3.zero);
        crib.displaycmentPonint = Point("Crib", new Vector3(2f, 0f, 4f));
        sleeping.SetActive(true);

        GameLoop.Run(10f);
        // At 10 s the player has not yet left the origin.
        Near(Vector3.zero, level.player.transform.position);
        GameLoop.Run(14f);
        // By 24 s the player stands at displaycmentPonint (2, 0, 4) within 0.05.
        Near(new Vector3(2f, 0f, 4f), level.player.transform.position, 0.05f);
        GameLoop.Run(30.5f);
        Assert.False(cutscene.transformingCamera);
        // By 54.5 s the cutscene has released the camera, which now faces a yaw of 270°.
        Assert.Equal(270f, level.camera.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void TheColumnGuyMovesWhenSeenAndClosesWhenHisSecondPointIsSeen()
    {
        ColumnGuyEvent column = Zone<ColumnGuyEvent>("Column guy");
        // Layer 2 is Unity's built-in Ignore Raycast layer, so raycasts pass through the zone's
        // collider.
        column.gameObject.layer = 2;
        column.animator = Still("Column guy", new Vector3(0f, 0f, 8f));
        column.targetPosition_1 = Point("Guy", new Vector3(0f, 1.5f, 8f));
        column.targetPosition_2 = Point("Behind", new Vector3(0f, 1.5f, -8f));
        column.gameObject.SetActive(true);
        GameLoop.Run(0.5f);
        Assert.False(column.animator.enabled);

        Walk(0.3f);
        Assert.True(column.animator.enabled);
        // Seeing targetPosition_1 ahead starts the animator but fires no trigger.
        Assert.Empty(column.animator.Triggers);
        GameLoop.SetAxis("Mouse X", 6f);
        // A Mouse X axis of 6 held for 0.6 s turns the view toward targetPosition_2 behind the
        // player.
        GameLoop.Run(0.6f);
        GameLoop.SetAxis("Mouse X", 0f);
        GameLoop.Step();
        Assert.Equal(new[] { "Close" }, column.animator.Triggers);
        // The "Close" trigger fires and the component destroys itself, which Unity's == reports as
        // null.
        Assert.True(column == null);
    }

    [Fact]
    public void TheImpaledStatueMovesAfterThreeSecondsOfBeingLookedAtFromItsZone()
    {
        // The zone is at z 0, so the player is already inside it.
        ImpaledStatueEvent statue = Zone<ImpaledStatueEvent>("Statue zone", 0f);
        statue.gameObject.layer = 2;
        statue.animator = Still("Statue", new Vector3(0f, 0f, 8f));
        statue.target = Point("Statue head", new Vector3(0f, 1.5f, 8f));
        BoxCollider pillar = Host.Add<BoxCollider>("Pillar", null);
        // The pillar sits between the eyes and the statue head at z 8 and blocks the view for the
        // first 4 s.
        pillar.transform.position = new Vector3(0f, 1.5f, 4f);
        statue.gameObject.SetActive(true);

        GameLoop.Run(4f);
        Assert.False(statue.animator.enabled);
        pillar.gameObject.SetActive(false);
        GameLoop.Run(2.9f);
        Assert.False(statue.animator.enabled);
        GameLoop.Run(0.2f);
        // After the pillar goes the statue is still at 2.9 s and moves by 3.1 s, so it needs just
        // over 3 s of clear view.
        Assert.True(statue.animator.enabled);
        Assert.True(statue == null);
    }

    [Fact]
    public void ZonesStartTheCrawlingCultistAndCloseTheElevatorOnceAndLeavingTheElevatorUnparentsThePlayer()
    {
        CrawlingCultist cultist = Zone<CrawlingCultist>("Cultist zone", 1.5f);
        cultist.animator = Host.Add<Animator>("Cultist", null);
        cultist.gameObject.SetActive(true);
        ElevatorEvent elevator = Zone<ElevatorEvent>("Elevator", 3f);
        elevator.elevatorAnimator = Host.Add<Animator>("Elevator doors", null);
        elevator.player = level.player.transform;
        elevator.gameObject.SetActive(true);

        Walk(0.8f);
        // Zones at z 1.5 and z 3: after 0.8 s both have fired and the player is parented, per the
        // next assertion.
        Assert.Equal(new[] { "Start" }, cultist.animator.Triggers);
        Assert.Equal(new[] { "Close" }, elevator.elevatorAnimator.Triggers);
        Assert.NotNull(level.player.transform.parent);
        Walk(0.6f);
        // After 0.6 s more the player has left the elevator zone and has no parent.
        Assert.Null(level.player.transform.parent);
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(1.2f);
        GameLoop.Release(KeyCode.S);
        // Walking back through both zones fires neither trigger again.
        Assert.Equal(new[] { "Start" }, cultist.animator.Triggers);
        Assert.Equal(new[] { "Close" }, elevator.elevatorAnimator.Triggers);
    }

    [Fact]
    public void InTheElevatorWillardComesTheCameraTurnsToHimFollowsTheHeadAndThePlayerIsFreedToRun()
    {
        ElevatorWillardEvent elevator = Zone<ElevatorWillardEvent>("Elevator");
        elevator.playerTransform = level.player.transform;
        elevator.playerCameraTransform = level.camera.transform;
        elevator.target = Point("Willard's face", new Vector3(3f, 1.7f, 6f));
        elevator.displaycmentPonint = Point("Corner", new Vector3(0f, 0f, 3f));
        elevator.animator = Host.Add<Animator>("Head animator", null);
        elevator.animatorHead = Point("Animated head", new Vector3(0f, 1.7f, 3f), elevator.animator.transform);
        elevator.animator.gameObject.SetActive(false);
        elevator.toEnable = Hidden("Closed doors");
        elevator.toDisable = Host.Add<Transform>("Open doors", null).gameObject;
        GameObject willard = Hidden("Willard");
        willard.transform.position = new Vector3(3f, 0f, 8f);
        willard.AddComponent<Animator>();
        WillardAI ai = elevator.willardAi = willard.AddComponent<WillardAI>();
        ai.player = level.player.transform;
        ai.target = Point("Willard target", Vector3.zero);
        ai.headWatcher = Hidden("Willard's eyes").AddComponent<WillardWatcher>();
        willard.SetActive(true);
        elevator.gameObject.SetActive(true);

        Walk(0.3f);
        // The first-person controller is still on here and goes off only by 1.2 s, after cursor,
        // ray and pause.
        Assert.True(level.cursor.cursorImg.enabled == false && !level.ray.enabled && !level.pause.canOpenPausePanel);
        Assert.True(elevator.toEnable.activeSelf);
        Assert.False(elevator.toDisable.activeSelf);
        GameLoop.Run(1.2f);
        Assert.False(level.fpc.enabled);
        Assert.True(ai.canMove);
        // Willard may move by 1.2 s, at speed 2.6.
        Assert.Equal(2.6f, ai.speed);
        GameLoop.Run(0.5f);
        Assert.True(elevator.animator.gameObject.activeSelf);
        // By 1.7 s the head animator is active, the camera faces the target within 0.1 and the
        // music is muted.
        Near((elevator.target.position - level.camera.transform.position).normalized, level.camera.transform.forward, 0.1f);
        Assert.True(level.music.IsMute());
        GameLoop.Run(15.2f);
        Assert.True(PlayerFree);
        Assert.True(level.pause.canOpenPausePanel);
        Assert.True(ai.isFollowingPlayer);
        Assert.False(ai.headWatcher.rangeAttackLocked);
        // By 16.9 s the player is free and chased, with the camera's yaw at 270°.
        Assert.Equal(270f, level.camera.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void TheInviteSpeaksTurnsThePlayerTakesTheCardThenUsesUpTheNeededItems()
    {
        // Items 3 and 4 are owned, and the panel is built from them before the event.
        ItemsDB._instance.AddItem(3);
        ItemsDB._instance.AddItem(4);
        level.itemPanel.InstantiateOwnedItemsAtStart(ItemsDB._instance);
        InviteEvent invite = Zone<InviteEvent>("Invite");
        invite.target = Point("Cultist", new Vector3(2f, 1.7f, 5f));
        // Item 5 is needed but not owned.
        invite.neededItems = new List<int> { 3, 5 };
        invite.dialogController = invite.gameObject.AddComponent<DialogTextsController>();
        invite.dialogController.dialogXML = Resources.Load<TextAsset>("Xmls/Dialog");
        invite.dialogController.textsTimeShowing = new List<float> { 0.2f, 3f };
        invite.gameObject.SetActive(true);

        Walk(0.5f);
        Assert.True(PlayerLocked);
        Assert.Equal("Person 0: \nDialog line 0", level.tipBox.tipBox.text);
        GameLoop.Run(5f);
        Assert.Equal(new[] { "TakeCard" }, level.arms.GetComponent<Animator>().Triggers);
        Assert.True(level.arms.armsObject.activeSelf);
        // After 5.5 s the card animation plays and both items are still held.
        Assert.Equal(new[] { 3, 4 }, ItemsDB._instance.ownedItems);
        GameLoop.Run(2f);
        // Two seconds later only the needed item 3 is removed; the missing 5 changes nothing and
        // the grid keeps one entry.
        Assert.Equal(new[] { 4 }, ItemsDB._instance.ownedItems);
        Assert.Single(level.itemPanel.takedItemGrid.GetComponentsInChildren<CollectedItemOnGrid>());
    }

    [Fact]
    public void TheBoltedDoorSlamsShutLocksAndTheRoomShowsTheNpcTheBloodAndDropsTheLockInTurn()
    {
        Transform door = Host.Add<Door>("Door", null).transform;
        door.position = new Vector3(0f, 1f, 5f);
        BoltTriggerEvent bolt = Zone<BoltTriggerEvent>("Bolt event");
        bolt.door = door;
        bolt.doorClip = Host.Add<AudioSource>("Slam", door);
        bolt.doorClip.playOnAwake = false;
        bolt.doorClip.clip = Resources.Load<AudioClip>("Audio/Door slam");
        bolt.blood = Host.Add<Transform>("Blood", null).gameObject;
        bolt.doorLocker = Host.Add<Transform>("Bolt", null).gameObject;
        GameObject npc = Host.Add<Transform>("NPC", bolt.transform).gameObject;
        npc.SetActive(false);
        bolt.gameObject.SetActive(true);
        GameLoop.Step();
        // The blood was created active but is inactive after one step, so the event hides it at
        // start.
        Assert.False(bolt.blood.activeSelf);
        // The door is turned 80° so the slam must visibly bring it back.
        door.rotation = Quaternion.Euler(0f, 80f, 0f);

        Walk(0.3f);
        GameLoop.Run(0.5f);
        Assert.True(bolt.doorClip.isPlaying);
        Assert.NotNull(door.GetComponent<LockedDoor>());
        // 0.8 s after entering, the slam sound plays, a LockedDoor is added and the door faces +z
        // again.
        Near(Vector3.forward, door.forward);
        GameLoop.Run(2.5f);
        Assert.True(npc.activeSelf);
        GameLoop.Run(19f);
        Assert.True(bolt.blood.activeSelf);
        // The NPC appears by 3.3 s, the blood and lock by 22.3 s, and the lock is gone by 36.3 s.
        Assert.True(bolt.doorLocker.activeSelf);
        GameLoop.Run(14f);
        Assert.False(bolt.doorLocker.activeSelf);
        // Only one LockedDoor was ever added.
        Assert.Single(door.GetComponents<LockedDoor>());
    }

    [Fact]
    public void TheDarkWorldIsHiddenFarAwayAndItsPartsComeBackInPlaceWhenThePlayerEnters()
    {
        JS_DarkWorld dark = Zone<JS_DarkWorld>("Dark world");
        dark.worldPart1 = Point("Dark part 1", new Vector3(0f, 0f, 10f));
        dark.worldPart2 = Point("Dark part 2", new Vector3(5f, 0f, 10f));
        Transform wall = Point("Wall", new Vector3(1f, 0f, 10f), dark.worldPart1);
        Transform tree = Point("Tree", new Vector3(0f, 0f, 12f), dark.worldPart1);
        Transform rock = Point("Rock", new Vector3(5f, 1f, 10f), dark.worldPart2);
        dark.worldPart1.gameObject.SetActive(false);
        dark.worldPart2.gameObject.SetActive(false);
        dark.gameObject.SetActive(true);
        GameLoop.Step();
        // The parts are moved by (0, 5000, 5000) while hidden: the wall at (1, 0, 10) sits at (1,
        // 5000, 5010).
        Near(new Vector3(1f, 5000f, 5010f), wall.position);

        Walk(0.3f);
        GameLoop.Run(0.1f);
        Assert.True(wall.gameObject.activeInHierarchy && rock.gameObject.activeInHierarchy);
        Near(new Vector3(1f, 0f, 10f), wall.position);
        Near(new Vector3(0f, 0f, 12f), tree.position);
        // Entering shows both parts, and every child is back at its first position.
        Near(new Vector3(5f, 1f, 10f), rock.position);
    }

    [Fact]
    public void TheJumpingMonsterHoldsTheViewJumpsAtItsAnimationEventsAndSendsThePlayerToTheMenu()
    {
        GameObject scene = Hidden("Jump monster");
        scene.transform.position = new Vector3(3f, 0f, 6f);
        JS_JumpMonster monster = scene.AddComponent<JS_JumpMonster>();
        monster.playerTransform = level.player.transform;
        monster.cameraTransform = level.camera.transform;
        monster.target = Point("Window", new Vector3(-3f, 2f, 4f));
        monster.monsterAnimator = scene.AddComponent<Animator>();
        monster.monsterAnimator.enabled = false;
        monster.jumpscareSeeClip = Host.Add<AudioSource>("See", scene.transform);
        monster.jumpscareHitClip = Host.Add<AudioSource>("Hit", scene.transform);
        monster.jumpscareSeeClip.playOnAwake = monster.jumpscareHitClip.playOnAwake = false;
        monster.jumpscareSeeClip.clip = Resources.Load<AudioClip>("Audio/Jumpscare see");
        monster.jumpscareHitClip.clip = Resources.Load<AudioClip>("Audio/Jumpscare hit");
        scene.SetActive(true);

        GameLoop.Run(1f);
        Assert.False(level.pause.canOpenPausePanel);
        Assert.False(level.fpc.canRun);
        // One second after activation the monster's x is 0, the pause panel and running are
        // blocked and the camera faces the window.
        Assert.Equal(0f, scene.transform.position.x, 3);
        Near((monster.target.position - level.camera.transform.position).normalized, level.camera.transform.forward);
        // Simulates the animation events: LookAtTarget plays the see clip and disables the
        // controller, and ActiveJump starts the animator.
        monster.LookAtTarget();
        Assert.True(monster.jumpscareSeeClip.isPlaying);
        Assert.False(level.fpc.enabled);
        monster.ActiveJump();
        Assert.True(monster.monsterAnimator.enabled);
        GameLoop.Run(1.65f);
        // The hit clip plays 1.65 s after the jump and the screen is black 0.1 s later, but no
        // scene is requested until 1 s after that.
        Assert.True(monster.jumpscareHitClip.isPlaying);
        GameLoop.Run(0.1f);
        Assert.Equal(1f, Black);
        Assert.Empty(SceneManager.Requests);
        GameLoop.Run(1f);
        Assert.True(DataContainer._instance.ReturnToMenu);
        Assert.Equal(new[] { "0_Menu" }, SceneManager.Requests);
    }

    [Fact]
    public void TheSpiderTurnsTheCameraToItselfDarkensAndGivesTheViewBack()
    {
        JS_Spider spider = Zone<JS_Spider>("Spider zone");
        spider.cameraTransform = level.camera.transform;
        spider.spiderAnimtor = Still("Spider", new Vector3(2f, 3f, 4f));
        spider.targetRot = spider.spiderAnimtor.transform;
        spider.targetPos = Point("Close to the spider", new Vector3(1f, 2.5f, 3f));
        spider.audioSource = spider.gameObject.AddComponent<AudioSource>();
        spider.audioSource.playOnAwake = false;
        spider.audioSource.clip = Resources.Load<AudioClip>("Audio/Spider");
        GameObject dark = spider.endPanel = Hidden("Dark panel");
        spider.gameObject.SetActive(true);

        Walk(0.3f);
        // The camera position on entering, expected back at the end within 0.05.
        Vector3 eyes = level.camera.transform.position;
        Assert.True(!level.fpc.enabled && !level.cursor.cursorImg.enabled);
        Assert.True(spider.audioSource.isPlaying);
        GameLoop.Run(3f);
        Assert.True(spider.spiderAnimtor.enabled);
        GameLoop.Run(1.5f);
        // The camera faces the spider within 0.05 by 4.5 s.
        Near((spider.targetRot.position - level.camera.transform.position).normalized, level.camera.transform.forward, 0.05f);
        GameLoop.Run(15f);
        Assert.True(dark.activeSelf);
        // The dark panel is up by 19.5 s with the controller still off.
        Assert.False(level.fpc.enabled);
        GameLoop.Run(21f);
        Assert.True(level.fpc.enabled && level.cursor.cursorImg.enabled);
        Near(eyes, level.camera.transform.position, 0.05f);
        // By 40.5 s the controller and cursor are back, the camera has returned to its place and
        // it faces +z.
        Near(Vector3.forward, level.camera.transform.forward);
    }

    [Fact]
    public void WillardInTheBasementHitsTheBodyTheEyesCloseAndTheNextCutsceneIsCalled()
    {
        // Objective 2 is added first; the later empty list shows the event removed it.
        GameManager._instance.objectives.Add(2);
        JS_Whillard attack = Zone<JS_Whillard>("Basement attack");
        attack.playerTransform = level.player.transform;
        attack.playerCameraTransform = level.camera.transform;
        attack.whillardTransform = Still("Willard", new Vector3(0f, 0f, 4f)).transform;
        attack.animationModelTransform = Still("Jonathan body", Vector3.zero).transform;
        attack.animationModelTransform.gameObject.SetActive(false);
        attack.animationModelHeadTransform = Point("Head", new Vector3(0f, 1.6f, 0f), attack.animationModelTransform);
        attack.getHitTargetPosition = Point("Hit place", new Vector3(0f, 0f, 5f));
        attack.hitAS = Host.Add<AudioSource>("Hit", attack.transform);
        attack.seeAS = Host.Add<AudioSource>("See", attack.transform);
        attack.heartAS = Host.Add<AudioSource>("Heart", attack.transform);
        attack.hitAS.enabled = attack.seeAS.enabled = false;
        attack.eyelid_1 = Host.Add<UnityEngine.UI.Image>("Upper eyelid", level.canvas);
        attack.eyelid_2 = Host.Add<UnityEngine.UI.Image>("Lower eyelid", level.canvas);
        // The upper eyelid starts at y 600, so dropping below 590 shows it closing.
        attack.eyelid_1.transform.localPosition = new Vector3(0f, 600f, 0f);
        attack.musicBox = level.music;
        attack.deactivatedObjects.Add(Host.Add<Transform>("Chair", null).gameObject);
        attack.endObject = Hidden("Basement after");
        GameObject next = Hidden("Next cutscene");
        CadrsController cutscene = attack.cadrsController = next.AddComponent<CadrsController>();
        cutscene.type = CadrsController.Type.viaScript;
        cutscene.blackScreen = level.blackScreen;
        cutscene.animator = Host.Add<Animator>("Cutscene camera", next.transform);
        next.SetActive(true);
        attack.gameObject.SetActive(true);

        Walk(0.3f);
        Assert.False(level.fpc.enabled);
        // Here the cursor's whole object is switched off, not just the image.
        Assert.False(level.cursor.cursorImg.gameObject.activeSelf);
        Assert.False(attack.deactivatedObjects[0].activeSelf);
        Assert.True(attack.animationModelTransform.gameObject.activeSelf);
        Assert.Equal(attack.animationModelHeadTransform, level.camera.transform.parent);
        GameLoop.Run(1.2f);
        Assert.True(level.camera.GetComponent<BeautifyEffect.Beautify>().depthOfField);
        Assert.True(attack.seeAS.enabled);
        GameLoop.Run(1.5f);
        // At 2.7 s Willard's "attack" and the body's "play" bools are set.
        Assert.True(attack.whillardTransform.GetComponent<Animator>().GetBool("attack"));
        Assert.True(attack.animationModelTransform.GetComponent<Animator>().GetBool("play"));
        GameLoop.Run(1f);
        Assert.True(level.camera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled);
        Assert.True(attack.eyelid_1.transform.localPosition.y < 590f);
        GameLoop.Run(6f);
        Assert.Empty(GameManager._instance.objectives);
        // At 9.7 s the objective is gone but endObject is still hidden.
        Assert.False(attack.endObject.activeSelf);
        GameLoop.Run(2f);
        Assert.True(attack.endObject.activeSelf);
        Assert.False(attack.eyelid_1.enabled);
        // By 11.7 s endObject is shown, the eyelid is off and the viaScript cutscene already
        // waiting on the active object is moving the camera, with the player locked.
        Assert.True(cutscene.transformingCamera);
        Assert.True(PlayerLocked);
    }

    [Fact]
    public void InWillardsOfficeHeShoutsStrikesThrowsTheRoomAboutAndTheNextCutsceneStarts()
    {
        GameObject scene = Hidden("Office attack");
        JS_WillardGabinet office = scene.AddComponent<JS_WillardGabinet>();
        office.playerTransform = level.player.transform;
        office.playerCameraTransform = level.camera.transform;
        office.animationModelTransform = Still("Jonathan body", Vector3.zero).transform;
        office.animationModelHeadTransform = Point("Head", new Vector3(0f, 1.6f, 0f), office.animationModelTransform);
        office.getHitTargetPosition = Point("Hit place", new Vector3(0f, 0f, 2f));
        office.whillardTransform = Still("Willard", new Vector3(1f, 0f, 4f)).transform;
        office.willardHead = Point("Willard's head", new Vector3(1f, 1.9f, 4f), office.whillardTransform);
        office.willardSource = Host.Add<AudioSource>("Willard's voice", scene.transform);
        office.jumpscare = Host.Add<AudioSource>("Jumpscare", scene.transform);
        office.endAudio = Host.Add<AudioSource>("End", scene.transform);
        office.willardSource.enabled = office.jumpscare.enabled = office.endAudio.enabled = false;
        office.attackParticle = Hidden("Attack particles");
        office.forcedObjects.Add(Point("Book", new Vector3(2f, 1f, 5f)).gameObject);
        office.cadrsController = Hidden("Next cutscene").AddComponent<CadrsController>();
        office.cadrsController.blackScreen = level.blackScreen;
        office.cadrsController.animator = Host.Add<Animator>("Cutscene camera", office.cadrsController.transform);
        // The event starts on activation, with no zone, and one step later has the camera on the
        // body's head.
        scene.SetActive(true);

        GameLoop.Step();
        Assert.False(level.fpc.enabled || level.pause.canOpenPausePanel);
        Assert.Equal(office.animationModelHeadTransform, level.camera.transform.parent);
        GameLoop.Run(1.3f);
        Assert.Equal("Y’vh Iauv'abrarc! Y’vh Lusst’ghaa!", level.tipBox.tipBox.text);
        // By 1.3 s the line is in the subtitle box and the jumpscare and voice sources are
        // enabled.
        Assert.True(office.jumpscare.enabled && office.willardSource.enabled);
        GameLoop.Run(2.8f);
        Assert.True(office.whillardTransform.GetComponent<Animator>().GetBool("play"));
        // By 4.1 s Willard plays and the camera faces his head within 0.05.
        Near((office.willardHead.position - level.camera.transform.position).normalized, level.camera.transform.forward, 0.05f);
        GameLoop.Run(1f);
        Assert.True(office.endAudio.enabled && office.attackParticle.activeSelf);
        Assert.True(level.camera.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndGrain>().enabled);
        Rigidbody book = office.forcedObjects[0].GetComponent<Rigidbody>();
        // At 5.1 s the book in forcedObjects has a Rigidbody with gravity and is not kinematic.
        Assert.True(book.useGravity && !book.isKinematic);
        GameLoop.Run(1f);
        Assert.Equal(1f, Black);
        GameLoop.Run(3f);
        Assert.True(office.cadrsController.gameObject.activeSelf);
        Assert.False(level.camera.GetComponent<UnityStandardAssets.ImageEffects.NoiseAndGrain>().enabled);
        GameLoop.Step();
        // At 9.1 s the next cutscene is active and the noise effect is off; one step later it is
        // moving the camera.
        Assert.True(office.cadrsController.transformingCamera);
    }

    [Fact]
    public void AtTheRitualWindowTheCameraIsDrawnInTheSkyTurnsRedAndTheNextLevelLoads()
    {
        // The saved level is set to "3_Ogrod" so the later change to "4_Dom" is visible.
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("3_Ogrod");
        JS_Window window = Zone<JS_Window>("Ritual window");
        window.targetRot = Still("Ritual", new Vector3(3f, 3f, 8f)).transform;
        window.redSkybox = Resources.Load<Material>("Skyboxes/Red");
        window.e = Host.Add<EllipsoidParticleEmitter>("Sparks", null);
        window.lighting = Hidden("Lightning");
        window.activatedObject = Hidden("Ritual fire");
        window.backgroundMusic = window.gameObject.AddComponent<AudioSource>();
        window.backgroundMusic.playOnAwake = false;
        window.backgroundMusic.clip = Resources.Load<AudioClip>("Audio/Ritual window");
        AudioSource chant = Hidden("Chant").AddComponent<AudioSource>();
        chant.clip = Resources.Load<AudioClip>("Audio/Chant");
        chant.loop = true;
        chant.gameObject.SetActive(true);
        window.ritualMusics.Add(chant);
        SceneLoader loader = window.gameObject.AddComponent<SceneLoader>();
        loader.type = SceneLoader.Type.none;
        loader.loadedLevelName = "4_Dom";
        window.gameObject.SetActive(true);
        // The looping chant already plays before the player arrives.
        Assert.True(chant.isPlaying);

        Walk(0.3f);
        Assert.False(level.ray.enabled || level.fpc.enabled || level.cursor.cursorImg.enabled);
        Assert.False(chant.isPlaying);
        // Entering stops the ritual music and starts backgroundMusic, with ray, controller and
        // cursor off.
        Assert.True(window.backgroundMusic.isPlaying);
        GameLoop.Run(1.5f);
        Assert.False(level.pause.canOpenPausePanel);
        GameLoop.Run(3.1f);
        Assert.True(window.targetRot.GetComponent<Animator>().enabled);
        GameLoop.Run(10.1f);
        Assert.True(window.lighting.activeSelf && window.activatedObject.activeSelf);
        // The ritual animator starts by 4.9 s; lightning, fire and the red skybox are up by 15 s.
        Assert.Equal(window.redSkybox, RenderSettings.skybox);
        GameLoop.Run(1f);
        Assert.False(window.e.emit);
        GameLoop.Run(5f);
        Assert.Equal(1f, Black);
        // By 21 s the screen is black and the camera is within 7 m of the ritual.
        Assert.True(Vector3.Distance(level.camera.transform.position, window.targetRot.position) < 7f);
        GameLoop.Run(10.5f);
        // At 31.5 s the save has not changed yet.
        Assert.Equal("3_Ogrod", new PlayerPrefsSettings().GetSavedLevel());
        GameLoop.Run(2.5f);
        Assert.Equal("4_Dom", new PlayerPrefsSettings().GetSavedLevel());
        // By 34 s "4_Dom" is saved and the loading screen is requested.
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
    }
}

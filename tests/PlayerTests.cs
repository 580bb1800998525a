/*
 * Exercises the player side of the game end to end: moving and looking, damage and death, madness,
 * the eye mask, portals and world swaps, and the camera and cursor effects. Each test builds its
 * own LevelScene and adds extra objects through Host, mostly through Thing, which also gives them
 * a box collider. Each test then drives input with GameLoop's Press, Release, Tap and SetAxis,
 * advances time with Run or Step, and asserts on the scene's components. Walk is the shared way to
 * move and measure, while PutOnTheMask, MakePortal and Loader wrap setups that repeat. The timings
 * assume the 0.02 s frame the tests' own comments imply, where 25 frames take 0.5 s.
 */
using BeautifyEffect;
using SmartFPController;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// Layout numbers below assume the player starts at the origin facing +z. That is why objects
/// placed at positive z are reached by walking forward with W and seen without turning.
/// </summary>
public class PlayerTests : GameTest
{
    /// <summary>An object of the scene with a box collider at the position.</summary>
    static T Thing<T>(string name, Vector3 position, Vector3 size, bool trigger = false) where T : Component
    {
        T thing = Host.Add<T>(name, null);
        thing.transform.position = position;
        // When T is itself BoxCollider, the new component is reused as the box. For any other T, a
        // separate BoxCollider is added to the same object, so the returned component and its
        // collider share one transform.
        BoxCollider box = thing as BoxCollider ?? thing.gameObject.AddComponent<BoxCollider>();
        box.size = size;
        // Trigger boxes let the player pass through and report the overlap. Solid boxes, such as
        // the walls and the low ceiling, block the character controller.
        box.isTrigger = trigger;
        return thing;
    }

    /// <summary>Holds the keys for the seconds given; returns the distance the player moved.</summary>
    static float Walk(LevelScene level, float seconds, params KeyCode[] keys)
    {
        Vector3 from = level.player.transform.position;
        // All keys go down before the run, so they are held together for the whole interval, as
        // LeftShift with W is for sprinting.
        foreach (KeyCode key in keys) GameLoop.Press(key);
        GameLoop.Run(seconds);
        // Releasing afterwards leaves no key held into the next step of the test.
        foreach (KeyCode key in keys) GameLoop.Release(key);
        // The result is the straight line between the start and end positions, height included. It
        // is a displacement, not a path length.
        return Vector3.Distance(from, level.player.transform.position);
    }

    // Moving and looking

    [Fact]
    public void RunningSpendsStaminaUntilThePlayerTiresAndRestGivesItBack()
    {
        var level = new LevelScene();
        // Three seconds of idle frames let the scene settle before anything is measured.
        GameLoop.Run(3f);
        AudioSource voice = level.voice.GetComponent<AudioSource>();

        // Sprinting for 1 s covers 9.5 to 10 m, so the run speed is about 10 m/s. Meanwhile the
        // view widens from 60 to about 70 degrees.
        Assert.InRange(Walk(level, 1f, KeyCode.LeftShift, KeyCode.W), 9.5f, 10f);
        Assert.InRange(level.camera.fieldOfView, 69.5f, 70f);
        // Precision 2 compares after rounding both values to two decimals.
        Assert.Equal(0.98f, level.fpc.runningTime, 2);
        Assert.Empty(voice.OneShots);

        // Another 59.5 s brings the run to about 60.5 s in all, past the point where the tiredness
        // clip plays on the voice source.
        Walk(level, 59.5f, KeyCode.LeftShift, KeyCode.W);
        Assert.Equal(new[] { level.player.tirednessClip }, voice.OneShots);
        Walk(level, 3f, KeyCode.LeftShift, KeyCode.W);
        // Tired, the run speed has eased down to 4 m/s.
        Assert.InRange(Walk(level, 1f, KeyCode.LeftShift, KeyCode.W), 3.9f, 4.1f);

        // After 12 s of rest, runningTime has fallen back into 40 to 50. That is low enough for
        // full-speed sprinting again, and the tiredness clip does not repeat.
        GameLoop.Run(12f);
        Assert.InRange(level.fpc.runningTime, 40f, 50f);
        Assert.Equal(60f, level.camera.fieldOfView, 0);
        Assert.InRange(Walk(level, 1f, KeyCode.LeftShift, KeyCode.W), 9.5f, 10f);
        Assert.Single(voice.OneShots);
    }

    [Fact]
    public void StepsSoundWhileWalkingAndCrouchingLowersTheViewQuietsTheStepsAndForbidsRunning()
    {
        var level = new LevelScene();
        GameLoop.Run(3f);
        AudioSource steps = level.fpc.GetComponent<AudioSource>();
        // Counting from the current PlayCount keeps the check free of any plays during the 3 s
        // settle.
        int played = steps.PlayCount;
        GameLoop.Run(1f);
        // Standing still for 1 s adds no step sounds.
        Assert.Equal(played, steps.PlayCount);
        Walk(level, 2f, KeyCode.W);
        // Two seconds of walking play 3 to 5 steps, roughly one step every 0.4 to 0.67 s.
        Assert.InRange(steps.PlayCount - played, 3, 5);
        Assert.Equal(1f, steps.volume);

        // C toggles crouching. The half second lets the change complete before the height, the
        // camera height and the step volume are read.
        GameLoop.Tap(KeyCode.C);
        GameLoop.Run(0.5f);
        // isCrouched is read through the type rather than the instance, so it is a static value
        // shared by every controller.
        Assert.True(FirstPersonController.isCrouched);
        Assert.Equal(1.25f, level.controller.height);
        Assert.Equal(0.95f, level.camera.transform.localPosition.y, 1);
        Assert.Equal(0.4f, steps.volume);
        // 4.25 m/s × 0.45, and the run key does not run.
        Assert.InRange(Walk(level, 2f, KeyCode.LeftShift, KeyCode.W), 3.7f, 3.85f);
        // The field of view stays at 60, so a crouched run does not count as running.
        Assert.Equal(60f, level.camera.fieldOfView);

        // Under a low ceiling the player stays down.
        BoxCollider ceiling = Thing<BoxCollider>("Low ceiling", level.player.transform.position + Vector3.up * 1.6f, new Vector3(4f, 0.2f, 4f));
        // The slab is 0.2 m thick and sits 1.6 m above the player's position. That is inside the 2
        // m standing height but above the 1.25 m crouched one, so this second C tap must leave the
        // player crouched.
        GameLoop.Tap(KeyCode.C);
        GameLoop.Run(0.5f);
        Assert.True(FirstPersonController.isCrouched);
        Assert.Equal(1.25f, level.controller.height);
        // Deactivating the ceiling removes its collider. The next tap then stands the player up:
        // height 2, camera back to about 1.7 and full step volume.
        ceiling.gameObject.SetActive(false);
        GameLoop.Tap(KeyCode.C);
        GameLoop.Run(0.5f);
        Assert.False(FirstPersonController.isCrouched);
        Assert.Equal(2f, level.controller.height);
        Assert.Equal(1.7f, level.camera.transform.localPosition.y, 1);
        Assert.Equal(1f, steps.volume);
    }

    [Fact]
    public void TheSettingsInvertTheLookAndSetItsSpeedAndLookingDownStopsAtTheLimit()
    {
        var level = new LevelScene();
        GameLoop.Run(1f);
        SettingsManager settings = level.settings.settings;
        settings.invertX.isOn = true;
        settings.invertY.isOn = true;
        settings.lookAroundSpeedSlider.value = 1f;
        // Apply is invoked through the button's click event. The extra Step gives the new settings
        // a frame before any input starts.
        level.settings.applyButton.onClick.Invoke();
        GameLoop.Step();

        // With invertX on, a positive Mouse X turns the player left, so the yaw falls from 360.
        GameLoop.SetAxis("Mouse X", 1f);
        GameLoop.Run(0.5f);
        GameLoop.SetAxis("Mouse X", 0f);
        // The axis is zeroed and time runs on, so turning has stopped before the angle is read.
        GameLoop.Run(0.5f);
        // One degree a frame for 25 frames, to the left.
        Assert.Equal(360f - 25f, level.player.transform.eulerAngles.y, 1);

        // Mouse Y pitches the camera rather than the player body. With invertY on, positive input
        // raises localEulerAngles.x, which in Unity tilts the view downward.
        GameLoop.SetAxis("Mouse Y", 1f);
        GameLoop.Run(0.5f);
        Assert.InRange(level.camera.transform.localEulerAngles.x, 20f, 25f);
        GameLoop.Run(2f);
        // Two more seconds of input would carry the pitch well past 65 degrees, so ending at
        // exactly 65 shows the downward clamp.
        Assert.Equal(65f, level.camera.transform.localEulerAngles.x, 1);
    }

    [Fact]
    public void CameraControllSwitchesMovementAndLookingOffAndOn()
    {
        var level = new LevelScene();
        GameLoop.Run(1f);
        // Sprinting first widens the view to about 70, so the next step can show that disabling
        // the controller resets it.
        Walk(level, 1f, KeyCode.LeftShift, KeyCode.W);
        Assert.InRange(level.camera.fieldOfView, 69.5f, 70f);

        // Disabling the controller stops movement entirely (0 m in 2 s) and returns the field of
        // view to 60.
        level.cameraControll.EnabledFPC(false);
        Assert.Equal(0f, Walk(level, 2f, KeyCode.W));
        Assert.Equal(60f, level.camera.fieldOfView, 0);
        level.cameraControll.EnabledFPC(true);
        // Re-enabled, walking covers 4 to 4.25 m in 1 s, the same 4.25 m/s walk speed the crouch
        // check builds on.
        Assert.InRange(Walk(level, 1f, KeyCode.W), 4f, 4.25f);

        float yaw = level.player.transform.eulerAngles.y;
        // With looking off, the yaw must not change at all under a full Mouse X.
        level.cameraControll.EnabledCameraLooking(false);
        GameLoop.SetAxis("Mouse X", 1f);
        GameLoop.Run(0.5f);
        Assert.Equal(yaw, level.player.transform.eulerAngles.y);
        // Looking comes back on while the axis is still held, so only the next 0.5 s (25 frames)
        // turn the player. At the default speed that is 70 degrees, or 2.8 per frame.
        level.cameraControll.EnabledCameraLooking(true);
        GameLoop.Run(0.5f);
        GameLoop.SetAxis("Mouse X", 0f);
        GameLoop.Run(0.5f);
        // Adding 360 before the modulo keeps the difference positive when the yaw wraps past 0 or
        // 360.
        Assert.Equal(70f, (level.player.transform.eulerAngles.y - yaw + 360f) % 360f, 0);
    }

    [Fact]
    public void AHeadBoneTurnsToThePlayerWithinItsLimits()
    {
        var level = new LevelScene();
        HeadBoneController head = Host.Add<HeadBoneController>("Statue head", null);
        // From (1.93, 0, 2.3), the player at the origin lies along (-1.93, -2.3). Its heading is
        // 180 + atan(1.93 / 2.3), which is 180 + 40 = 220 degrees.
        head.transform.position = new Vector3(1.93f, 0f, 2.3f);
        head.player = level.player.transform;
        // The bone faces the player with its back: the player 220° round gives a yaw of 40°.
        GameLoop.Run(1f);
        Assert.Equal(40f, head.transform.eulerAngles.y, 0);
        // Walked past, the player would need 131°: the head stops at its 80° limit.
        Walk(level, 1f, KeyCode.W);
        GameLoop.Run(1f);
        Assert.Equal(80f, head.transform.eulerAngles.y, 0);
        // Backing off with S for 1 s brings the needed yaw back under the limit, to about 72 to
        // 74.
        Walk(level, 1f, KeyCode.S);
        GameLoop.Run(1f);
        Assert.InRange(head.transform.eulerAngles.y, 72f, 74f);
    }

    // Damage, death and madness

    [Fact]
    public void AMonsterHitHurtsWithGrainAndVoiceThatFadeAndADeathTriggerKills()
    {
        var level = new LevelScene();
        // The claw is a 1 m trigger cube centred 3 m ahead, so its near face is at z = 2.5.
        // Walking 0.6 s at 4.25 m/s carries the player about 2.55 m, far enough to touch it.
        Thing<MonsterWeapon>("Momo's claw", new Vector3(0f, 1f, 3f), Vector3.one, true).damage = 3;
        // The trap spans z 7.5 to 8.5 and is 4 m wide. Its needed item 5 is not owned in this
        // test, so it stays armed.
        DeathTrigger trap = Thing<DeathTrigger>("Trap", new Vector3(0f, 1f, 8f), new Vector3(4f, 2f, 1f), true);
        trap.enemy = trap.transform;
        trap.neededItemId = 5;
        GameLoop.Run(1f);
        NoiseAndGrain grain = level.camera.GetComponent<NoiseAndGrain>();
        AudioSource voice = level.voice.GetComponent<AudioSource>();

        Walk(level, 0.6f, KeyCode.W);
        // Damage 3 takes health from the full 10 down to 7.
        Assert.Equal(7, level.player.health);
        Assert.True(grain.enabled);
        Assert.Equal(10f, grain.intensityMultiplier);
        Assert.Equal(level.voice.takeDamage, voice.OneShots);
        // Four seconds later the grain is off again, while health and state are unchanged.
        GameLoop.Run(4f);
        Assert.False(grain.enabled);
        Assert.Equal(7, level.player.health);
        Assert.Equal(GameManager.PlayerState.normal, level.gameManager.playerState);

        // Another 1.5 s of walking reaches the trap. Health ends at -4, below zero, so the player
        // dies.
        Walk(level, 1.5f, KeyCode.W);
        Assert.Equal(-4, level.player.health);
        Assert.True(level.player.isDead);
        Assert.Equal(GameManager.PlayerState.death, level.gameManager.playerState);
        // OneShots[1] is the second clip on the voice source, played after the claw's take-damage
        // clip.
        Assert.Equal(level.voice.death[0], voice.OneShots[1]);
        Assert.NotNull(level.camera.GetComponent<Rigidbody>());
        Assert.False(level.fpc.enabled);
        Assert.False(level.ray.enabled);
        // The death screen is not shown at once. Within the next 1.6 s it appears with the text
        // "You died", the black group fully opaque and the cursor freed.
        Assert.False(level.blackScreen.deathScreen.activeSelf);
        GameLoop.Run(1.6f);
        Assert.InRange(grain.intensityMultiplier, 0f, 10f);
        Assert.True(level.blackScreen.deathScreen.activeSelf);
        Assert.True(level.blackScreen.deathStatement.transform.parent.gameObject.activeSelf);
        Assert.Equal("You died", level.blackScreen.deathStatement.text);
        Assert.Equal(1f, level.blackScreen.GetComponent<CanvasGroup>().alpha);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void OnlyDamageBelowZeroKillsAnInstantAttackKillsAndTheNeededItemDisarmsADeathTrigger()
    {
        var level = new LevelScene();
        // Owning item 5 before the scene runs is what disarms the trap 2 m ahead.
        level.itemsDB.ownedItems.Add(5);
        DeathTrigger trap = Thing<DeathTrigger>("Trap", new Vector3(0f, 1f, 2f), new Vector3(4f, 2f, 1f), true);
        trap.neededItemId = 5;
        AttackPlayer hit = Thing<AttackPlayer>("Hit", new Vector3(0f, 1f, 5f), new Vector3(4f, 2f, 1f), true);
        hit.playerController = level.player;
        // Damage 10 from full health lands exactly on 0, the boundary case, and the player stays
        // alive at 0.
        hit.damage = 10;
        AttackPlayer bite = Thing<AttackPlayer>("Bite", new Vector3(0f, 1f, 8f), new Vector3(4f, 2f, 1f), true);
        bite.playerController = level.player;
        // instantDeath kills regardless of health, which stays at 0 after the bite.
        bite.instantDeath = true;
        GameLoop.Run(1f);

        // About 5.1 m of walking passes the disarmed trap and enters the hit box at z 4.5 to 5.5.
        // The next second reaches the bite box at z 7.5 to 8.5.
        Walk(level, 1.2f, KeyCode.W);
        Assert.Equal(0, level.player.health);
        Assert.False(level.player.isDead);
        Assert.Equal(GameManager.PlayerState.normal, level.gameManager.playerState);
        Walk(level, 1f, KeyCode.W);
        Assert.Equal(0, level.player.health);
        Assert.True(level.player.isDead);
        Assert.Equal(GameManager.PlayerState.death, level.gameManager.playerState);
    }

    [Fact]
    public void ASightOfMadnessRaisesItWithGrowingEffectsUntilThePlayerGoesMad()
    {
        var level = new LevelScene();
        Madness statue = Host.Add<Madness>("Statue", null);
        statue.transform.position = new Vector3(0f, 1.5f, 6f);
        statue.cam = level.camera;
        // madnessPoints is what one sighting of this source adds, and maxMadnessPoints caps what
        // it may bring in all.
        statue.madnessPoints = 5;
        statue.maxMadnessPoints = 10;
        AudioSource heartbeat = level.madness.audioSourceHeartbeat;
        GameLoop.Run(1.5f);

        // After 1.5 s in view, the player holds the first 5 points. The heartbeat plays its slow
        // clip and the fisheye has begun to bend the view.
        Assert.Equal(5, level.madness.madnessPoints);
        Assert.Equal((level.madness.slowHeartBeat, true), (heartbeat.clip, heartbeat.isPlaying));
        Assert.InRange(level.camera.GetComponent<Fisheye>().strengthX, 0.05f, 0.45f);
        // A point fades every 3 s; 4 s of watching bring the next 5.
        GameLoop.Run(2f);
        Assert.Equal(4, level.madness.madnessPoints);
        GameLoop.Run(1.5f);
        Assert.Equal(9, level.madness.madnessPoints);
        GameLoop.Run(1f);
        // At 9 points the heartbeat has switched to the fast clip and the fisheye is stronger,
        // though the player is still in the normal state.
        Assert.Equal((level.madness.fastHeartBeat, true), (heartbeat.clip, heartbeat.isPlaying));
        Assert.InRange(level.camera.GetComponent<Fisheye>().strengthX, 0.3f, 0.6f);
        Assert.Equal(GameManager.PlayerState.normal, level.gameManager.playerState);

        // Within 3.5 s more the player goes mad and loses control, but the madness statement is
        // not shown yet.
        GameLoop.Run(3.5f);
        Assert.Equal(GameManager.PlayerState.madness, level.gameManager.playerState);
        Assert.False(level.fpc.enabled);
        Assert.False(level.blackScreen.madnessStatement.gameObject.activeInHierarchy);
        // After another 3.5 s, the death screen shows the madness statement instead of the death
        // one.
        GameLoop.Run(3.5f);
        Assert.True(level.blackScreen.deathScreen.activeSelf);
        Assert.True(level.blackScreen.madnessStatement.gameObject.activeInHierarchy);
        Assert.Equal("You went mad", level.blackScreen.madnessStatement.text);
    }

    [Fact]
    public void MadnessComesOnceFromATriggerNotThroughAWallAndASourceKeepsWithinItsCap()
    {
        var level = new LevelScene();
        // Its first two levels give a single groan each.
        level.madness.groansPool1 = level.madness.groansPool2 = new System.Collections.Generic.List<AudioClip> { level.madness.groansPool1[0] };
        // This source is 8 m ahead and 3 m left. A solid wall 3 m wide at z = 6 stands in the line
        // from the camera, so 5 s of standing must add nothing.
        Madness behindWall = Host.Add<Madness>("Behind the wall", null);
        behindWall.transform.position = new Vector3(-3f, 1.5f, 8f);
        behindWall.cam = level.camera;
        Thing<BoxCollider>("Wall", new Vector3(-3f, 1.5f, 6f), new Vector3(3f, 3f, 0.2f));
        // The room trigger is 3 m behind the player and, with onlyOnTrigger, gives its 2 points
        // only when the player enters it.
        Madness room = Thing<Madness>("Dark room", new Vector3(0f, 1f, -3f), new Vector3(4f, 2f, 1f), true);
        room.onlyOnTrigger = true;
        room.madnessPoints = 2;
        GameLoop.Run(5f);
        Assert.Equal(0, level.madness.madnessPoints);

        Walk(level, 1f, KeyCode.S);
        Assert.Equal(2, level.madness.madnessPoints);
        // Assert.False on the component relies on Unity's overloaded bool, where a destroyed
        // object compares as false. So the room source removes itself after one use.
        Assert.False(room);
        // Walking back out over the same spot gives nothing more. The 2 points then fade one every
        // 3 s, to 1 and then 0.
        Walk(level, 1f, KeyCode.W);
        GameLoop.Run(2.5f);
        Assert.Equal(1, level.madness.madnessPoints);
        GameLoop.Run(3f);
        Assert.Equal(0, level.madness.madnessPoints);

        // In sight for 20 s, a source of 3 points with a cap of 4 never brings more than 4.
        Madness statue = Host.Add<Madness>("Statue", null);
        statue.transform.position = new Vector3(3f, 1.5f, 12f);
        statue.cam = level.camera;
        int most = 0;
        // The 1000 steps at 0.02 s are the 20 s of the comment above. The highest value on any
        // step is kept, so a single frame above 4 would fail the test.
        for (int i = 0; i < 1000; i++)
        {
            GameLoop.Step();
            most = System.Math.Max(most, level.madness.madnessPoints);
        }
        Assert.Equal(4, most);
        GameLoop.Run(10f);
        // Three groans were played in all, and each came from the one-clip first pool.
        Assert.Equal(3, level.madness.audioSourceGroan.OneShots.Count);
        Assert.All(level.madness.audioSourceGroan.OneShots, groan => Assert.Equal(level.madness.groansPool1[0], groan));
    }

    // The eye mask

    /// <summary>Puts the mask on with the mask key; the arms animation calls its events.</summary>
    static void PutOnTheMask(LevelScene level)
    {
        // Q starts the put-on. The two arms events are then called directly: SetBlackScreen after
        // 1 s, and EndAnimation 0.5 s later.
        GameLoop.Tap(KeyCode.Q);
        GameLoop.Run(1f);
        level.arms.SetBlackScreen();
        GameLoop.Run(0.5f);
        level.arms.EndAnimation();
    }

    [Fact]
    public void TheOwnedMaskGoesOnAndOffWithTheMaskKeyAndShowsTheMaskWorld()
    {
        var level = new LevelScene();
        // The LUT is loaded so the test can check that the camera's colour effect receives exactly
        // this texture while the mask is worn.
        level.eyeMask.maskBlendTexture = Resources.Load<Texture>("Textures/Mask LUT");
        // An OwnedMask in the scene makes the eye mask owned and item 13 collected within the
        // first 2.5 s.
        Host.Add<OwnedMask>("Owned mask", null);
        MaskObjectsController maskWorld = Host.Add<MaskObjectsController>("Mask objects", null);
        GameObject sign = Host.Add<Transform>("Mask sign", null).gameObject, door = Host.Add<Transform>("Door", null).gameObject;
        sign.SetActive(false);
        // The sign starts hidden and is listed to show under the mask. The door is listed to hide
        // under it.
        maskWorld.onMaskObjects.Add(sign);
        maskWorld.offMaskObjects.Add(door);
        MeshRenderer wall = Host.Add<MeshRenderer>("Wall", null);
        wall.materials = new[] { Resources.Load<Material>("Materials/Wall") };
        // The wall's material is listed for a swap to the mask-wall material while the mask is
        // worn.
        maskWorld.renderers.Add(new RendererMaterialsChanger { renderer = wall, newMaterial = Resources.Load<Material>("Materials/Mask wall") });
        Animator arms = level.arms.GetComponent<Animator>();
        Beautify beautify = level.camera.GetComponent<Beautify>();
        CanvasGroup black = level.blackScreen.GetComponent<CanvasGroup>();
        GameLoop.Run(2.5f);
        Assert.True(level.eyeMask.owned);
        Assert.True(level.itemsDB.CheckCollectedItem(13));

        // On the tap itself, before any time runs, the arms take up the mask. The TakeUp trigger
        // fires and the near clip plane drops to 0.01, letting geometry close to the camera
        // render. The ray and cursor also switch off.
        GameLoop.Tap(KeyCode.Q);
        Assert.Equal(new[] { "TakeUp" }, arms.Triggers);
        Assert.True(level.arms.armsObject.activeSelf);
        Assert.True(level.arms.faceOfTerrorMask.enabled);
        Assert.Equal(0.01f, level.camera.nearClipPlane);
        Assert.False(level.ray.enabled);
        Assert.False(level.cursor.cursorImg.enabled);
        GameLoop.Run(1f);
        level.arms.SetBlackScreen();
        GameLoop.Run(0.5f);
        // SetBlackScreen covers the view fully and plays the put-on clip once.
        Assert.Equal(1f, black.alpha);
        Assert.Equal(new[] { level.eyeMask.putOnClip }, level.eyeMask.GetComponent<AudioSource>().OneShots);
        level.arms.EndAnimation();
        GameLoop.Run(3f);

        Assert.True(level.eyeMask.dressed);
        Assert.True(beautify.vignetting);
        Assert.Equal(level.eyeMask.maskBlendTexture, level.camera.GetComponent<AmplifyColorEffect>().LutTexture);
        Assert.Equal(90f, level.camera.fieldOfView, 0);
        Assert.True(sign.activeSelf);
        Assert.False(door.activeSelf);
        // StartsWith is needed because Renderer.materials returns instanced copies whose names
        // gain an " (Instance)" suffix.
        Assert.StartsWith("Mask wall", wall.materials[0].name);
        Assert.False(level.arms.armsObject.activeSelf);
        Assert.Equal(0.3f, level.camera.nearClipPlane);
        Assert.True(level.ray.enabled);
        Assert.True(level.cursor.cursorImg.enabled);
        Assert.Equal(0f, black.alpha);

        // Taking the mask off runs in reverse. First the screen goes black with the mask still
        // dressed. After about 1.1 s the TakeDown trigger fires and dressed turns false.
        GameLoop.Tap(KeyCode.Q);
        GameLoop.Run(0.5f);
        Assert.Equal(1f, black.alpha);
        Assert.True(level.eyeMask.dressed);
        GameLoop.Run(0.6f);
        Assert.Equal("TakeDown", arms.Triggers[arms.Triggers.Count - 1]);
        Assert.False(level.eyeMask.dressed);
        level.arms.EndAnimation();
        GameLoop.Run(3f);
        // After EndAnimation and 3 s, the mask world is undone: vignetting off, field of view 60,
        // sign hidden, door back, wall restored and the screen clear.
        Assert.False(beautify.vignetting);
        Assert.Equal(60f, level.camera.fieldOfView, 0);
        Assert.False(sign.activeSelf);
        Assert.True(door.activeSelf);
        Assert.StartsWith("Wall", wall.materials[0].name);
        Assert.Equal(0f, black.alpha);
        Assert.True(level.ray.enabled);

        PutOnTheMask(level);
        Assert.True(level.eyeMask.dressed);

        // A mask item clicked under the eye mask takes the eye mask off and leaves the player free.
        Thing<Item>("Mask", new Vector3(0f, 1.7f, 1.5f), Vector3.one * 0.3f).gameObject.AddComponent<IsMask>().type = IsMask.Type.normal;
        // The 3 s let the ray settle on the item 1.5 m ahead at eye height before the click.
        GameLoop.Run(3f);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.1f);
        Assert.False(level.eyeMask.dressed);
        level.arms.EndAnimation();
        GameLoop.Run(3f);
        // The player is not left viewing the item, and movement, looking and the cursor all come
        // back.
        Assert.False(level.items.viewItemMode);
        Assert.True(level.fpc.enabled && level.fpc.cameraIsLooking && level.cursor.cursorImg.enabled);
    }

    [Fact]
    public void TakingTheEyeMaskItemPutsItOnWithTheArmsAndTheMaskKeyThenTakesItOff()
    {
        var level = new LevelScene();
        Item mask = Thing<Item>("Eye mask", new Vector3(0f, 1.7f, 1.5f), Vector3.one * 0.3f);
        mask.gameObject.AddComponent<IsMask>().type = IsMask.Type.eyeMask;
        mask.id = 13;
        mask.haveText = true;
        // The label is a small collider 5 cm in front of the item, parented under it.
        mask.itemTextCollider = Thing<BoxCollider>("Label", new Vector3(0f, 1.7f, 1.55f), Vector3.one * 0.1f);
        mask.itemTextCollider.transform.parent = mask.transform;
        Animator arms = level.arms.GetComponent<Animator>();
        GameLoop.Run(1f);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        // Clicking the item ahead enters view mode, but viewing alone does not give ownership.
        Assert.True(level.items.viewItemMode);
        Assert.False(level.eyeMask.owned);

        // E takes the viewed item. The eye mask becomes owned, the item object is destroyed, the
        // item text fades out and the arms play WatchEyeMask.
        GameLoop.Tap(KeyCode.E);
        GameLoop.Run(1f);
        Assert.True(level.eyeMask.owned);
        Assert.False(mask);
        Assert.Equal(0f, level.itemPanel.textElementsGroup.alpha);
        Assert.Equal(new[] { "WatchEyeMask" }, arms.Triggers);
        level.arms.EndAnimation();
        GameLoop.Run(2f);
        Assert.True(level.eyeMask.dressed);
        Assert.Equal(90f, level.camera.fieldOfView, 0);
        Assert.True(level.fpc.enabled);
        // After the watch animation the mask is on, control returns and the tip names the Q key.
        Assert.Equal("Press Q to put on the mask", level.tips.tipTextbox.text);

        GameLoop.Tap(KeyCode.Q);
        GameLoop.Run(1.1f);
        Assert.Equal("TakeDown", arms.Triggers[arms.Triggers.Count - 1]);
        Assert.False(level.eyeMask.dressed);
    }

    [Fact]
    public void TheMaskNeedsOwningCannotChangeInARestrictedAreaAndBringsMadnessWhenWornLong()
    {
        var level = new LevelScene();
        Host.Add<OwnedMask>("Owned mask", null);
        // The restricted trigger is a 3 by 3 m box around the player's start, so the player stands
        // inside it from the first frame.
        Thing<RestrictedMaskArea>("Restricted area", new Vector3(0f, 1f, 0f), new Vector3(3f, 2f, 3f), true);
        Animator arms = level.arms.GetComponent<Animator>();
        GameLoop.Run(1f);
        // Q inside the area changes nothing on this first tap: no arms trigger fires and the tip
        // stays empty.
        GameLoop.Tap(KeyCode.Q);
        GameLoop.Run(2f);
        Assert.Empty(arms.Triggers);
        Assert.Equal("", level.tipBox.tipBox.text);

        // A second tap inside the area shows the refusal tip instead.
        GameLoop.Tap(KeyCode.Q);
        Assert.Empty(arms.Triggers);
        Assert.Equal("You cannot take off the mask now", level.tipBox.tipBox.text);
        // A subtitle given while the tip fades out stays shown.
        GameLoop.Run(2.2f);
        // By 2.2 s after the tip, the tip box is fading. A 3 s subtitle set now keeps it at full
        // alpha a second later.
        level.tipBox.SetSubtitles("Plot 0", 3f);
        GameLoop.Run(1f);
        Assert.Equal(1f, level.tipBox.tipBox.color.a);

        // One second of walking carries the player about 4 m forward, past the area's 1.5 m
        // half-depth, where the mask can go on.
        Walk(level, 1f, KeyCode.W);
        PutOnTheMask(level);
        Assert.True(level.eyeMask.dressed);
        // Worn for 19.5 s the mask adds nothing, and by 23 s it has added 2 points.
        GameLoop.Run(19.5f);
        Assert.Equal(0, level.madness.madnessPoints);
        GameLoop.Run(3.5f);
        Assert.Equal(2, level.madness.madnessPoints);
        // The next 2 come as the first point fades.
        GameLoop.Run(3.5f);
        Assert.InRange(level.madness.madnessPoints, 3, 4);
    }

    [Fact]
    public void AFloorHoleSparesThePlayerUnderTheTerrorMaskAndKillsWithoutIt()
    {
        var level = new LevelScene();
        Host.Add<OwnedMask>("Owned mask", null);
        Host.Add<MaskObjectsController>("Mask objects", null);
        // The scene's mask changer wakes with its fields set, as a scene load does.
        GameObject changerObject = new GameObject("Terror mask changer");
        changerObject.SetActive(false);
        MaskChanger changer = changerObject.AddComponent<MaskChanger>();
        changer.armsController = level.arms;
        changer.eyeMaskController = level.eyeMask;
        changer.changeEyeMask = true;
        // Activating only after the fields are set means the changer wakes with the arms and eye
        // mask controllers and its eye-mask flag in place.
        changerObject.SetActive(true);

        HolesController holes = Host.Add<HolesController>("Holes", null);
        GameObject monster = Host.Add<Transform>("Hole monster", null).gameObject;
        monster.transform.position = new Vector3(0f, -1f, 7f);
        monster.SetActive(false);
        var hole = new HoleController[2];
        for (int i = 0; i < 2; i++)
        {
            // Hole 0 spans z 2.5 to 3.5 and hole 1 spans z 3.5 to 4.5. Both sit under the holes
            // controller and share the same hidden monster as target.
            hole[i] = Thing<HoleController>("Hole " + i, new Vector3(0f, 0.5f, 3f + i), new Vector3(2f, 1f, 1f), true);
            hole[i].transform.SetParent(holes.transform);
            hole[i].monster = monster;
            hole[i].lookAtTarget = monster.transform;
            hole[i].playerTransform = level.player.transform;
            hole[i].cameraTransform = level.camera.transform;
        }
        GameLoop.Run(2.5f);

        PutOnTheMask(level);
        Assert.True(level.eyeMask.dressed);
        Assert.False(level.player.canCatchPlayer);
        // Walking 0.8 s (about 3.4 m) stands the player in hole 0. Two seconds there leave health
        // at 10 and the state normal.
        Walk(level, 0.8f, KeyCode.W);
        GameLoop.Run(2f);
        Assert.Equal(GameManager.PlayerState.normal, level.gameManager.playerState);
        Assert.Equal(10, level.player.health);

        // Taking the mask off over the hole makes the player catchable and fatal. Hole 0 stays
        // while hole 1 is destroyed. The monster appears turned to 180 degrees, facing along -z
        // from z = 7 toward the player.
        GameLoop.Tap(KeyCode.Q);
        GameLoop.Run(1.1f);
        Assert.False(level.eyeMask.dressed);
        Assert.True(level.player.canCatchPlayer);
        Assert.Equal(GameManager.PlayerState.death, level.gameManager.playerState);
        Assert.True(hole[0]);
        Assert.False(hole[1]);
        Assert.True(monster.activeSelf);
        Assert.Equal(180f, monster.transform.eulerAngles.y, 0);
        // Control, running and the pause panel are all locked while the death plays out.
        Assert.False(level.fpc.enabled);
        Assert.False(level.fpc.canRun);
        Assert.False(level.pause.canOpenPausePanel);
        GameLoop.Run(2f);
        Assert.Equal(1f, level.blackScreen.GetComponent<CanvasGroup>().alpha);
        Assert.True(level.player.isDead);
        // Health ends at -1, and the death text follows 1.5 s later.
        Assert.Equal(-1, level.player.health);
        GameLoop.Run(1.5f);
        Assert.Equal("You died", level.blackScreen.deathStatement.text);
    }

    // Portals and the two worlds

    static Portal MakePortal(string name, Vector3 position)
    {
        // Each portal is a solid 2 by 2 m box, 0.1 m thick. It has a loop source on itself and a
        // child source holding the crossing clip that does not play on awake.
        Portal portal = Thing<Portal>(name, position, new Vector3(2f, 2f, 0.1f));
        portal.loopAudioSource = portal.gameObject.AddComponent<AudioSource>();
        portal.throughAudioSource = Host.Add<AudioSource>("Through sound", portal.transform);
        portal.throughAudioSource.playOnAwake = false;
        portal.throughAudioSource.clip = Resources.Load<AudioClip>("Audio/Through the portal");
        return portal;
    }

    /// <summary>A loader of one world's parts: one room under a parts parent.</summary>
    static LoadAssets Loader(string world, Vector3 roomPosition, bool unloadAtStart, out GameObject room)
    {
        // The room is the only child of the parts parent, which is the loader's only entry.
        // unloadAtStart decides whether the room begins unloaded.
        LoadAssets loader = Host.Add<LoadAssets>(world + " loader", null);
        Transform parts = Host.Add<Transform>(world + " parts", null);
        room = Host.Add<Transform>(world + " room", parts).gameObject;
        room.transform.position = roomPosition;
        loader.partsParents.Add(parts);
        loader.unloadAtStart = unloadAtStart;
        return loader;
    }

    [Fact]
    public void APortalTakesThePlayerToTheDarkWorldAndAnotherBringsThemBack()
    {
        var level = new LevelScene();
        // A disabled Bloom is handed to CameraEffects so the crossing's bloom intensity can be
        // read.
        Bloom bloom = level.camera.gameObject.AddComponent<Bloom>();
        bloom.enabled = false;
        Host.Add<CameraEffects>("Camera effects", null).bloom = bloom;
        ChangeWorld changeWorld = Host.Add<ChangeWorld>("Change world", null);
        changeWorld.rayController = level.ray;
        changeWorld.cameraTransform = level.camera.transform;
        changeWorld.player = level.player.transform;
        level.ray.changeWorld = changeWorld;
        // The floor's top face is at y = 1000, 5000 m along z. The back portal sits at the same
        // offset from it as the first portal has from the origin.
        Thing<BoxCollider>("Dark world floor", new Vector3(0f, 999.5f, 5000f), new Vector3(100f, 1f, 100f));

        Portal there = MakePortal("Portal to the dark world", new Vector3(0f, 1.7f, 2.5f));
        Portal back = MakePortal("Portal back", new Vector3(0f, 1001.7f, 5002.5f));
        // The portals point at each other. The first leads to the dark world with a red ambient.
        // The back one has goDown set, a white ambient and an event object to switch on.
        there.connectedPortal = back;
        back.connectedPortal = there;
        there.toDarkWorld = true;
        there.ambientColor = Color.red;
        back.goDown = true;
        back.ambientColor = Color.white;
        back.activatedObject = Host.Add<Transform>("Dark world event", null).gameObject;
        back.activatedObject.SetActive(false);
        // FirstPortal on the first portal makes its first crossing the slow one, and it is removed
        // after that crossing.
        there.gameObject.AddComponent<FirstPortal>().changeWorld = changeWorld;
        LoadAssets dark = Loader("Dark world", new Vector3(0f, 1000f, 5010f), true, out GameObject darkRoom);
        LoadAssets normal = Loader("Normal world", new Vector3(0f, 0f, 10f), false, out GameObject normalRoom);
        GameObject normalHall = Host.Add<Transform>("Normal world hall", normalRoom.transform.parent).gameObject;
        // Each portal loads one world and unloads the other. Going through the first loads dark
        // and unloads normal, and going back does the reverse.
        there.loadedAssets = back.unloadedAssets = dark;
        there.unloadedAssets = back.loadedAssets = normal;
        AudioSource music = level.music.GetComponent<AudioSource>();
        GameLoop.Run(3f);
        // After 3 s the dark room is still unloaded, and the cursor shows the move hand over the
        // portal 2.5 m ahead.
        Assert.False(darkRoom.activeSelf);
        Assert.Equal(level.cursor.handMove, level.cursor.cursorImg.sprite);

        // The first crossing is the slow one: 8 s into the portal, 8 s back.
        Click();
        Assert.True(there.throughAudioSource.isPlaying);
        Assert.False(level.fpc.enabled);
        Assert.False(level.ray.enabled);
        Assert.False(level.cursor.cursorImg.enabled);
        // Just before 8 s the player has not moved. The field of view has widened to nearly 120,
        // bloom to nearly 8, and the music is silent.
        GameLoop.Run(7.9f);
        Assert.InRange(Vector3.Distance(Vector3.zero, level.player.transform.position), 0f, 0.01f);
        Assert.InRange(level.camera.fieldOfView, 119f, 120f);
        Assert.InRange(bloom.bloomIntensity, 7.5f, 8f);
        Assert.Equal(0f, music.volume, 3);
        // By 8.1 s the player is at (0, 1000, 5000), the same offset as the worlds, with the red
        // ambient and the dark-world music.
        GameLoop.Run(0.2f);
        Assert.InRange(Vector3.Distance(new Vector3(0f, 1000f, 5000f), level.player.transform.position), 0f, 0.01f);
        Assert.Equal(Color.red, RenderSettings.ambientLight);
        Assert.Equal(level.music.darkWorldClip, music.clip);
        // One more step loads the dark room in place and unloads the normal one. Control stays off
        // for the second 8 s.
        GameLoop.Step();
        Assert.True(darkRoom.activeSelf);
        Assert.Equal(new Vector3(0f, 1000f, 5010f), darkRoom.transform.position);
        Assert.False(normalRoom.activeSelf);
        Assert.False(level.fpc.enabled);
        GameLoop.Run(8f);
        // After the 8 s back out, control and cursor return, the view resets, the event object is
        // on and FirstPortal is gone. A second later the portal loop and the music are back at
        // full volume.
        Assert.True(level.fpc.enabled);
        Assert.True(level.ray.enabled);
        Assert.True(level.cursor.cursorImg.enabled);
        Assert.Equal(60f, level.camera.fieldOfView, 0);
        Assert.Equal(0.3f, level.camera.nearClipPlane);
        Assert.True(back.activatedObject.activeSelf);
        Assert.Null(there.GetComponent<FirstPortal>());
        GameLoop.Run(1f);
        Assert.Equal(1f, back.loopAudioSource.volume, 1);
        Assert.Equal(1f, music.volume, 1);

        // The way back takes 4 s each way.
        Click();
        // Through the back portal, the player is at the origin by 4.1 s with the white ambient and
        // normal music. Four seconds later the worlds have swapped back and walking works again.
        GameLoop.Run(4.1f);
        Assert.InRange(Vector3.Distance(Vector3.zero, level.player.transform.position), 0f, 0.01f);
        Assert.Equal(Color.white, RenderSettings.ambientLight);
        Assert.Equal(level.music.normalWorldClip, music.clip);
        GameLoop.Run(4f);
        Assert.True(normalRoom.activeSelf);
        Assert.False(darkRoom.activeSelf);
        Assert.True(level.fpc.enabled);
        Assert.InRange(Walk(level, 1f, KeyCode.S), 2.4f, 2.55f);

        // A load called while an unload is still going takes over from it.
        normal.Unload();
        normal.Load();
        GameLoop.Run(0.5f);
        Assert.True(normalRoom.activeSelf && normalHall.activeSelf);
        // The hall was never moved, so after the reload it stays at the origin under its parent.
        Assert.Equal(Vector3.zero, normalHall.transform.position);
    }

    [Fact]
    public void TheWorldChangerSwapsTheWorldsOnceThePlayerIsInAndLooksAway()
    {
        var level = new LevelScene();
        // The trigger spans z 3.5 to 4.5. The two blockades stand 10 m ahead, 2 m to either side.
        WorldChanger changer = Thing<WorldChanger>("World changer", new Vector3(0f, 1f, 4f), new Vector3(4f, 2f, 1f), true);
        changer.darkWorld = Host.Add<Transform>("Dark world", null).gameObject;
        GameObject normalWorld = Host.Add<Transform>("Normal world", null).gameObject;
        normalWorld.SetActive(false);
        changer.normalWorld.Add(normalWorld);
        changer.target1 = Thing<BoxCollider>("Blockade 1", new Vector3(-2f, 1f, 10f), Vector3.one);
        changer.target2 = Thing<BoxCollider>("Blockade 2", new Vector3(2f, 1f, 10f), Vector3.one);
        GameLoop.Run(1f);

        // Turned round (2.8° a frame for 65 frames) before entering: nothing changes.
        GameLoop.SetAxis("Mouse X", 1f);
        GameLoop.Run(1.3f);
        GameLoop.SetAxis("Mouse X", 0f);
        GameLoop.Run(0.5f);
        Assert.True(changer.darkWorld.activeSelf);
        // Turning back by the same amount faces the blockades again. One second of walking then
        // enters the trigger, and while the player looks ahead the worlds stay as they are.
        GameLoop.SetAxis("Mouse X", -1f);
        GameLoop.Run(1.3f);
        GameLoop.SetAxis("Mouse X", 0f);
        Walk(level, 1f, KeyCode.W);
        GameLoop.Run(1f);
        Assert.True(changer.darkWorld.activeSelf);
        Assert.False(normalWorld.activeSelf);

        // Turning away again while inside swaps the worlds and destroys the changer.
        GameLoop.SetAxis("Mouse X", 1f);
        GameLoop.Run(1.3f);
        Assert.False(changer.darkWorld.activeSelf);
        Assert.True(normalWorld.activeSelf);
        Assert.False(changer);
    }

    // Camera, cursor and screen effects

    [Fact]
    public void ViewingAnItemSwapsTheCamerasUnderSepiaAndTheCursorFollowsTheRay()
    {
        var level = new LevelScene();
        // Item 3 sits 1.5 m ahead at eye height, in the centre of the view from the start.
        Item item = Thing<Item>("Item 3", new Vector3(0f, 1.7f, 1.5f), Vector3.one * 0.3f);
        item.id = 3;
        item.haveText = true;
        Beautify beautify = level.camera.GetComponent<Beautify>();
        GameLoop.Run(1f);
        // While playing, the system cursor is locked and hidden, and the on-screen hand shows the
        // take sprite over the item.
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Assert.Equal(level.cursor.handTake, level.cursor.cursorImg.sprite);

        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        Assert.False(level.cursor.cursorImg.enabled);
        Assert.True(beautify.sepia);
        Assert.Equal(1f, beautify.sepiaIntensity, 2);
        // In view mode the main camera draws only layer 9 (1 << 9 = 512) and clears depth only.
        // The item camera draws every layer (-1) over the skybox in deferred shading, and the SSR
        // effect moves to it.
        Assert.Equal((1 << 9, CameraClearFlags.Depth, RenderingPath.UsePlayerSettings),
            (level.camera.cullingMask, level.camera.clearFlags, level.camera.renderingPath));
        Assert.Equal((-1, CameraClearFlags.Skybox, RenderingPath.DeferredShading),
            (level.itemCamera.cullingMask, level.itemCamera.clearFlags, level.itemCamera.renderingPath));
        Assert.False(level.camera.GetComponent<SSREffect>().enabled);
        Assert.True(level.itemCamera.GetComponent<SSREffect>().enabled);

        // Escape leaves view mode. The cameras trade their settings back, the item camera's mask
        // drops to 0 with its volumetric effect off, and the cursor locks again.
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        Assert.Equal(0f, beautify.sepiaIntensity, 2);
        Assert.Equal((-1, CameraClearFlags.Skybox, RenderingPath.DeferredShading),
            (level.camera.cullingMask, level.camera.clearFlags, level.camera.renderingPath));
        Assert.Equal((0, CameraClearFlags.Depth, RenderingPath.UsePlayerSettings),
            (level.itemCamera.cullingMask, level.itemCamera.clearFlags, level.itemCamera.renderingPath));
        Assert.True(level.camera.GetComponent<SSREffect>().enabled);
        Assert.False(level.itemCamera.GetComponent<HxVolumetricCamera>().enabled);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Assert.True(level.cursor.cursorImg.enabled);
        Assert.Equal(level.cursor.handTake, level.cursor.cursorImg.sprite);
        // Turning away from the item changes the hand to the normal sprite.
        GameLoop.SetAxis("Mouse X", 1f);
        GameLoop.Run(0.5f);
        Assert.Equal(level.cursor.normal, level.cursor.cursorImg.sprite);
    }

    [Fact]
    public void TheDebugKeysShakeTheCameraCycleTheCamerasAndTheSliderSetsTheFieldOfView()
    {
        var level = new LevelScene();
        CameraShake shake = Host.Add<CameraShake>("Shaking camera", null);
        // The shake is measured against the rest position (0, 2, 0) set here.
        shake.transform.localPosition = new Vector3(0f, 2f, 0f);
        SwitchCamera switcher = Host.Add<SwitchCamera>("Camera switcher", null);
        for (int i = 0; i < 3; i++)
            switcher.cameras[i] = Host.Add<Camera>("Debug camera " + i, null).gameObject;
        FOV fov = Host.Add<FOV>("FOV", null);
        fov.slider = Host.Add<UnityEngine.UI.Slider>("FOV slider", null);
        fov.slider.minValue = 30f;
        fov.slider.maxValue = 120f;
        fov.text = Host.Add<UnityEngine.UI.Text>("FOV value", null);
        // The slider's change event is wired to Changing here, so setting its value below runs it.
        fov.slider.onValueChanged.AddListener(value => fov.Changing());
        GameLoop.Run(0.5f);
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(switcher.cameras, c => c.activeSelf));

        GameLoop.Tap(KeyCode.V);
        // V moves the shaking camera off its rest at once, and within 0.2 s it is back exactly.
        Assert.NotEqual(new Vector3(0f, 2f, 0f), shake.transform.localPosition);
        GameLoop.Run(0.2f);
        Assert.Equal(new Vector3(0f, 2f, 0f), shake.transform.localPosition);

        // LeftArrow from camera 0 wraps round to camera 2, and the two RightArrow taps then go
        // from 2 to 0 to 1.
        GameLoop.Tap(KeyCode.LeftArrow);
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(switcher.cameras, c => c.activeSelf));
        GameLoop.Tap(KeyCode.RightArrow);
        GameLoop.Tap(KeyCode.RightArrow);
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(switcher.cameras, c => c.activeSelf));

        Assert.Equal(60f, fov.slider.value);
        // Setting 75 updates the label to "75" and sets both cameras' field of view to 75.
        fov.slider.value = 75f;
        Assert.Equal("75", fov.text.text);
        Assert.Equal((75f, 75f), (level.camera.fieldOfView, level.itemCamera.fieldOfView));
    }
}

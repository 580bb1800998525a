/*
 * Tests for saved progress. They cover Steam achievements unlocked by trigger zones, the main
 * menu's side-stories page with its videos, checkpoints that save a level and restore it, main
 * objectives, side-story points with the Tab journal, and story beats that speak and turn the
 * player. Static helpers build each scene piece by piece: a player, trigger boxes through Zone,
 * the menu's story panel, and a whole CheckpointLevel. Each Fact then drives frames with
 * GameLoop.Run, Step, Tap, Press and Release. Afterwards it reads state back from components, from
 * SteamUserStats.StoredAchievements and from the GameSaveFile written through GameSave.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    /// <summary>
    /// Runs before every test, so exact-array and Assert.Empty checks on StoredAchievements see
    /// only what the current test stored.
    /// </summary>
    public ProgressTests()
    {
        SteamUserStats.ClearAchievements();
    }

    // Achievements: a player, the Steam connection, and achievement zones along the x axis.

    static Transform SteamPlayer()
    {
        // Achievements are stored only when a SteamManager exists; the third test shows that
        // without one even an atStart achievement stores nothing.
        new GameObject("SteamManager").AddComponent<SteamManager>();
        // Every achievement test uses this tag and CharacterController setup and moves the player
        // into and out of zones by writing its position directly.
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<CharacterController>();
        return player.transform;
    }

    /// <summary>
    /// Zones sit on the x axis 10 units apart, so a default 1-unit trigger box at one x never
    /// overlaps the next. A player parked at y = -50 is outside all of them.
    /// </summary>
    static SteamAchievements Achievement(string id, SteamAchievements.UnlockType type, float time, float x)
    {
        var zone = new GameObject("Achievement " + id);
        zone.transform.position = new Vector3(x, 0f, 0f);
        zone.AddComponent<BoxCollider>().isTrigger = true;
        SteamAchievements achievement = zone.AddComponent<SteamAchievements>();
        achievement.ID = id;
        achievement.unlockType = type;
        // time is the required seconds for triggerStay and triggerTimer; the tests pass -1 for the
        // types that ignore it.
        achievement.time = time;
        return achievement;
    }

    [Fact]
    public void AchievementsUnlockAtStartOnEnterAfterAStayAndAfterSummedTime()
    {
        Transform player = SteamPlayer();
        // Starting below every zone leaves atStart as the only type that can unlock on the first
        // step.
        player.position = new Vector3(0f, -50f, 0f);
        Achievement("ach_start", SteamAchievements.UnlockType.atStart, -1f, 0f);
        Achievement("ach_enter", SteamAchievements.UnlockType.triggerEnter, -1f, 10f);
        Achievement("ach_stay", SteamAchievements.UnlockType.triggerStay, 1f, 20f);
        Achievement("ach_timer", SteamAchievements.UnlockType.triggerTimer, 1f, 30f);
        GameLoop.Step();
        // Comparing the whole array proves that no trigger-based achievement fired alongside the
        // atStart one.
        Assert.Equal(new[] { "ach_start" }, SteamUserStats.StoredAchievements);

        // Entering the zone at x = 10 is expected to store ach_enter within 0.1 s.
        player.position = new Vector3(10f, 0f, 0f);
        GameLoop.Run(0.1f);
        Assert.Contains("ach_enter", SteamUserStats.StoredAchievements);

        // triggerStay with time 1: still locked after 0.5 s inside, and stored once 1.1 s have
        // passed in total.
        player.position = new Vector3(20f, 0f, 0f);
        GameLoop.Run(0.5f);
        Assert.DoesNotContain("ach_stay", SteamUserStats.StoredAchievements);
        GameLoop.Run(0.6f);
        Assert.Contains("ach_stay", SteamUserStats.StoredAchievements);

        // triggerTimer sums time over separate visits. The first visit lasts 0.6 s, then the
        // player spends 1 s away and the achievement stays locked. A second 0.6 s visit brings the
        // total to 1.2 s, past the 1 s threshold. Time spent outside neither counts nor resets the
        // sum.
        player.position = new Vector3(30f, 0f, 0f);
        GameLoop.Run(0.6f);
        player.position = new Vector3(0f, -50f, 0f);
        GameLoop.Run(1f);
        Assert.DoesNotContain("ach_timer", SteamUserStats.StoredAchievements);
        player.position = new Vector3(30f, 0f, 0f);
        GameLoop.Run(0.6f);
        Assert.Contains("ach_timer", SteamUserStats.StoredAchievements);
    }

    [Fact]
    public void AStayAchievementNeedsThePlayerStillInsideAndIsTriedOnce()
    {
        Transform player = SteamPlayer();
        player.position = new Vector3(0f, -50f, 0f);
        Achievement("ach_stay", SteamAchievements.UnlockType.triggerStay, 1f, 0f);
        GameLoop.Step();

        // Trace: the player enters at 0 s and leaves at 0.5 s, so at the 1 s mark the player is
        // outside. Coming back for 2 s afterwards, twice the stay time, still stores nothing,
        // because the stay is expected to be checked only once.
        player.position = Vector3.zero;
        GameLoop.Run(0.5f);
        player.position = new Vector3(0f, -50f, 0f);
        GameLoop.Run(1f);
        player.position = Vector3.zero;
        GameLoop.Run(2f);

        Assert.Empty(SteamUserStats.StoredAchievements);
    }

    [Fact]
    public void NoAchievementWithoutAnIdWithoutSteamOrWhenSteamHasItAlready()
    {
        // The player is built by hand here, without SteamPlayer, so that no SteamManager exists
        // yet.
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<CharacterController>();
        Achievement("ach_nosteam", SteamAchievements.UnlockType.atStart, -1f, 0f);
        // Without a SteamManager, even the atStart achievement that needs no trigger is not
        // stored.
        GameLoop.Step();
        Assert.Empty(SteamUserStats.StoredAchievements);

        // The manager is added now so that the two remaining cases fail for their own reason
        // rather than for the missing connection.
        new GameObject("SteamManager").AddComponent<SteamManager>();
        // An achievement with an empty ID is expected to store nothing.
        Achievement("", SteamAchievements.UnlockType.atStart, -1f, 0f);
        // Set on the account but not yet stored: the game must not store it again.
        SteamUserStats.SetAchievement("ach_had");
        SteamAchievements had = Achievement("ach_had", SteamAchievements.UnlockType.atStart, -1f, 0f);
        GameLoop.Step();

        Assert.Empty(SteamUserStats.StoredAchievements);
        // Besides storing nothing, an achievement already set on the account disables its own
        // component.
        Assert.False(had.enabled);
    }

    // The main menu's side-stories page, on the menu's stories panel.

    static SideObjectivesInMenuController MenuStories(MenuScene scene)
    {
        // The panel is inactive while its components are added and filled. Unity defers Awake on
        // inactive objects, so the controllers start only once every reference is set and the
        // panel is switched back on at the end.
        Transform panel = scene.menuCamera.storiesPanelContoller.transform;
        panel.gameObject.SetActive(false);
        // The skip hint starts hidden. SkipController gets its CanvasGroup, which the video test
        // relies on for the two-press Escape skip.
        var skipHint = Host.Add<CanvasGroup>("Skip hint", panel);
        skipHint.gameObject.SetActive(false);
        panel.gameObject.AddComponent<SkipController>().canvasGroup = skipHint;
        var stories = panel.gameObject.AddComponent<SideObjectivesInMenuController>();
        stories.enviroAudioSource = scene.menu.environmentAudioSource;
        stories.story1Points = Host.Add<Text>("Story 1 points", panel);
        stories.story2Points = Host.Add<Text>("Story 2 points", panel);
        stories.story3Points = Host.Add<Text>("Story 3 points", panel);
        stories.story1Name = Host.Add<Text>("Story 1 name", panel);
        stories.story2Name = Host.Add<Text>("Story 2 name", panel);
        stories.story3Name = Host.Add<Text>("Story 3 name", panel);
        stories.story1Button = Host.Add<Button>("Story 1 video", panel);
        stories.story2Button = Host.Add<Button>("Story 2 video", panel);
        stories.story3Button = Host.Add<Button>("Story 3 video", panel);
        // The test wires the buttons itself and passes 1-based story numbers to
        // ShowSideStoryVideo.
        stories.story1Button.onClick.AddListener(() => stories.ShowSideStoryVideo(1));
        stories.story2Button.onClick.AddListener(() => stories.ShowSideStoryVideo(2));
        stories.story3Button.onClick.AddListener(() => stories.ShowSideStoryVideo(3));
        stories.videoRawImage = Host.Add<RawImage>("Video", panel);
        stories.videoRawImage.gameObject.SetActive(false);
        stories.movieAudioSource = Host.Add<AudioSource>("Movie audio", panel);
        stories.story1MovieAudio = Resources.Load<AudioClip>("Movies/SideStory1");
        stories.story2MovieAudio = Resources.Load<AudioClip>("Movies/SideStory2");
        stories.story3MovieAudio = Resources.Load<AudioClip>("Movies/SideStory3");
        // Audio clips and movies load from matching Resources paths. Only story 1's movie gets a
        // duration: 60 s is long enough for the video test to skip it with Escape before it ends.
        stories.story1Movie = Resources.Load<MovieTexture>("Movies/SideStory1");
        stories.story2Movie = Resources.Load<MovieTexture>("Movies/SideStory2");
        stories.story3Movie = Resources.Load<MovieTexture>("Movies/SideStory3");
        stories.story1Movie.duration = 60f;
        // The black screen starts transparent and inactive, and the video test expects its alpha
        // back at 0 after a skipped video.
        stories.blackScreen = Host.Add<CanvasGroup>("Video black screen", panel);
        stories.blackScreen.alpha = 0f;
        stories.blackScreen.gameObject.SetActive(false);
        stories.dialogText = Host.Add<Text>("Video subtitles", panel);
        // Each story has its own subtitle XML; the video test checks its lines appear as playback
        // time passes.
        stories.story1XML = Resources.Load<TextAsset>("Xmls/SideStory1");
        stories.story2XML = Resources.Load<TextAsset>("Xmls/SideStory2");
        stories.story3XML = Resources.Load<TextAsset>("Xmls/SideStory3");
        panel.gameObject.SetActive(true);
        return stories;
    }

    [Fact]
    public void TheMenuListsTheFoundStoriesAndPlaysAFinishedStorysVideoUntilEscape()
    {
        // With endGame set, the test expects the menu to show its side-stories button.
        var save = new GameSaveFile { currentLevel = "5_Koniec", endGame = true };
        // Each string has one flag per point, five points per story: "11111" reads 5/5, "01000"
        // 1/5 and "00000" 0/5. Only the complete story gets an interactable video button, and a
        // story with no points found shows its name as ???.
        save.SideObjectives = new List<string> { "11111", "01000", "00000" };
        new GameSave().Save(save);
        var scene = new MenuScene();
        SideObjectivesInMenuController stories = MenuStories(scene);
        GameLoop.Run(0.5f);

        Assert.True(scene.sideStoriesButton.gameObject.activeSelf);
        scene.sideStoriesButton.onClick.Invoke();
        // The page takes game time to open, so the assertions come only after 2 s of frames.
        GameLoop.Run(2f);
        Assert.True(stories.gameObject.activeSelf);
        Assert.Equal(new[] { "5/5", "1/5", "0/5" }, new[] { stories.story1Points.text, stories.story2Points.text, stories.story3Points.text });
        Assert.Equal(new[] { "Story 0", "Story 1", "???" }, new[] { stories.story1Name.text, stories.story2Name.text, stories.story3Name.text });
        Assert.True(stories.story1Button.interactable);
        Assert.False(stories.story2Button.interactable);
        Assert.False(stories.story3Button.interactable);

        // Subtitle times are read the same on a system that writes decimals with a comma.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // In de-DE, 1.5 is written 1,5. The culture is switched only around the Invoke call, so
        // the subtitle times are expected to be read inside the click itself. It is restored
        // before any frame runs.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        stories.story1Button.onClick.Invoke();
        System.Globalization.CultureInfo.CurrentCulture = culture;
        // By 1.2 s the video image, movie and movie audio play with the first subtitle line; 3 s
        // later the second line is up.
        GameLoop.Run(1.2f);
        Assert.True(stories.videoRawImage.gameObject.activeSelf);
        Assert.True(stories.story1Movie.isPlaying);
        Assert.True(stories.movieAudioSource.isPlaying);
        Assert.Equal("Story 0 line 0", stories.dialogText.text);
        GameLoop.Run(3f);
        Assert.Equal("Story 0 line 1", stories.dialogText.text);

        // The first key only shows the skip hint; Escape skips once the hint is up.
        GameLoop.Tap(KeyCode.Escape);
        // 0.2 s after the first Escape the same line is still shown, so playback went on and only
        // the hint appeared.
        GameLoop.Run(0.2f);
        Assert.Equal("Story 0 line 1", stories.dialogText.text);
        GameLoop.Tap(KeyCode.Escape);
        // 2.5 s after the second Escape the skip has finished: the video is hidden, movie and
        // audio are stopped, subtitles are cleared and the black screen is back at alpha 0.
        GameLoop.Run(2.5f);
        Assert.False(stories.videoRawImage.gameObject.activeSelf);
        Assert.False(stories.story1Movie.isPlaying);
        Assert.False(stories.movieAudioSource.isPlaying);
        Assert.Equal("", stories.dialogText.text);
        Assert.Equal(0f, stories.blackScreen.alpha);

        // A video that ends on its own fades its sound out.
        stories.story1Movie.duration = 2f;
        stories.story1Button.onClick.Invoke();
        GameLoop.Run(3.5f);
        Assert.InRange(stories.movieAudioSource.volume, 0.3f, 0.7f);
    }

    // Checkpoints: a level part with its checkpoint, what the checkpoint replays and streams, and
    // the things the player collects on the way.

    /// <summary>A component on an object with a trigger box at the position.</summary>
    static T Zone<T>(string name, Vector3 position) where T : Component
    {
        T thing = Host.Add<T>(name, null);
        thing.transform.position = position;
        // The box is 4 wide, 3 tall and 1 deep, raised by half its height so it spans y 0 to 3
        // above the object. A zone at z = 3 therefore covers z 2.5 to 3.5 and catches a player
        // walking along z.
        BoxCollider box = thing.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4f, 3f, 1f);
        box.center = new Vector3(0f, 1.5f, 0f);
        return thing;
    }

    /// <summary>
    /// Builds one level that a test can construct twice. The first copy writes a checkpoint save,
    /// and a fresh copy after GameLoop.Reset loads it; the fields expose the objects whose restored
    /// state is checked.
    /// </summary>
    sealed class CheckpointLevel
    {
        public readonly LevelScene level;
        public readonly Checkpoint checkpoint;
        public readonly GameObject door, lamp, savedZone;
        public readonly Transform street, cellar;

        public CheckpointLevel()
        {
            // The level's own objects come first in the scene; the objects every level holds follow.
            LevelManager manager = Host.Add<LevelManager>("Level manager", null);
            // This levelId is what the checkpoint writes as LevelID, and later saves use it even
            // when currentLevel came from another level.
            manager.levelId = 2;
            checkpoint = Zone<Checkpoint>("Checkpoint 0", new Vector3(0f, 0f, 8f));
            checkpoint.id = 0;
            checkpoint.playerTransform = Host.Add<Transform>("Spawn", null);
            // A run restored from this checkpoint expects the player within 0.01 of this spawn at
            // (1, 0, 8).
            checkpoint.playerTransform.position = new Vector3(1f, 0f, 8f);
            manager.checkpoints = new[] { checkpoint };

            // Switch 1 at z = 5 disables the door and enables the lamp. The lamp starts off, so a
            // restored switch shows as door off, lamp on without the player touching it.
            ToggleObjects toggle = Zone<ToggleObjects>("Door switch", new Vector3(0f, 0f, 5f));
            toggle.id = 1;
            toggle.atStartAfterSavings = true;
            toggle.toDisableObjects.Add(door = new GameObject("Door"));
            toggle.toEnableObjects.Add(lamp = new GameObject("Lamp"));
            lamp.SetActive(false);
            // Saved object 2 at z = 6 is saved as false in ToggleObjectsState, and a restored run
            // finds it inactive.
            SavedObject saved = Zone<SavedObject>("Saved zone", new Vector3(0f, 0f, 6f));
            saved.id = 2;
            savedZone = saved.gameObject;
            // Both objects are registered on the checkpoint, and the save records their states
            // under ids 1 and 2.
            checkpoint.toggleObjects.Add(toggle.gameObject);
            checkpoint.toggleObjects.Add(savedZone);

            // The street goes on the unloadedAtStart list with unloadAtStart false; the cellar
            // goes on the loadedAtStart list with unloadAtStart true. After restore the street's
            // children are expected inactive and shifted by 5000 on every axis, so the house at
            // (20, 0, 0) ends at (5020, 5000, 5000). The cellar's children stay active.
            street = StreamedPart("Street", checkpoint.unloadedAtStart, false);
            cellar = StreamedPart("Cellar", checkpoint.loadedAtStart, true);

            // Main objective 2 at z = 3 and point 3 of side story 1 at z = 4 lie on the walk from
            // the start to the checkpoint at z = 8. Point 3 of story 1 sets the fourth character
            // of the second string, giving "00010".
            Objective main = Zone<Objective>("Main objective", new Vector3(0f, 0f, 3f));
            main.type = Objective.Type.trigger;
            main.mainObjective = true;
            main.objectiveId = 2;
            Objective side = Zone<Objective>("Side objective", new Vector3(0f, 0f, 4f));
            side.type = Objective.Type.trigger;
            side.sideObjectiveId = 1;
            side.objectiveId = 3;
            // An OwnedMask in the scene is expected to be saved as EyeMaskOwned and restored as
            // eyeMask.owned.
            Host.Add<OwnedMask>("Eye mask owned", null);
            // Item 3 floats at eye height 1.5 ahead of the start. A click takes it (toTake), and
            // it is saved in OwnedItems and restored onto the item grid.
            Item item = Host.Add<Item>("Item 3", null);
            item.transform.position = new Vector3(0f, 1.7f, 1.5f);
            item.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
            item.id = 3;
            item.toTake = true;
            item.sprite = Resources.Load<Sprite>("Items/3");

            level = new LevelScene();
        }

        /// <summary>
        /// Makes a parent holding a house at x = 20 and a lamp at x = 25, plus a root-level
        /// LoadAssets loader that lists the parent. The loader is appended to the given checkpoint
        /// list.
        /// </summary>
        static Transform StreamedPart(string name, List<LoadAssets> list, bool unloadAtStart)
        {
            Transform part = Host.Add<Transform>(name, null);
            Host.Add<Transform>(name + " house", part).position = new Vector3(20f, 0f, 0f);
            Host.Add<Transform>(name + " lamp", part).position = new Vector3(25f, 0f, 0f);
            LoadAssets loader = Host.Add<LoadAssets>(name + " loader", null);
            loader.partsParents.Add(part);
            loader.unloadAtStart = unloadAtStart;
            list.Add(loader);
            return part;
        }
    }

    [Fact]
    public void ACheckpointSavesTheProgressAndANewLevelStartsFromIt()
    {
        var run = new CheckpointLevel();
        GameLoop.Run(1f);
        // First run: a click takes item 3. E is pressed, then Walk moves through objective 2, side
        // point 3, the switch and the saved zone into the checkpoint at z = 8.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        GameLoop.Tap(KeyCode.E);
        GameLoop.Run(1.5f);
        Walk(2.5f);
        GameLoop.Run(0.5f);

        GameSaveFile save = new GameSave().Load();
        // The checkpoint save holds level 2, checkpoint 0, item 3, objective 2, story 1 point 3,
        // switch 1 used, saved object 2 off and the eye mask.
        Assert.Equal(2, save.LevelID);
        Assert.Equal(0, save.CheckpointID);
        Assert.Equal(new[] { 3 }, save.OwnedItems);
        Assert.Equal(new[] { 2 }, save.Objectives);
        Assert.Equal(new[] { "00000", "00010", "00000" }, save.SideObjectives);
        Assert.True(save.ToggleObjectsState[1]);
        Assert.False(save.ToggleObjectsState[2]);
        Assert.True(save.EyeMaskOwned);

        // Resetting with the same dataPath keeps the save file, so the freshly built level loads
        // from it.
        GameLoop.Reset(dataPath);
        run = new CheckpointLevel();
        LevelScene level = run.level;
        GameLoop.Run(1f);
        Assert.Equal(3, level.itemPanel.takedItemGrid.GetComponentInChildren<CollectedItemOnGrid>().id);
        Assert.True(Vector3.Distance(new Vector3(1f, 0f, 8f), level.player.transform.position) < 0.01f);
        Assert.False(run.door.activeSelf);
        Assert.True(run.lamp.activeSelf);
        Assert.False(run.savedZone.activeSelf);
        // GetComponentsInChildren(true) also finds inactive children and lists the parent's own
        // Transform first; [1..] drops it, leaving the house and the lamp.
        Assert.All(run.street.GetComponentsInChildren<Transform>(true)[1..], t => Assert.False(t.gameObject.activeSelf));
        Assert.All(run.cellar.GetComponentsInChildren<Transform>(true)[1..], t => Assert.True(t.gameObject.activeSelf));
        Assert.True(run.street.GetChild(0).position == new Vector3(5020f, 5000f, 5000f));
        Assert.Equal(new[] { 2 }, level.gameManager.objectives);
        Assert.Equal("00010", level.objectivesPanel.sideObjective_1);
        Assert.Equal("Objective 2", level.mainObjectives.pausePanelObjective.text);
        Assert.True(level.eyeMask.owned);

        // A checkpoint saved before any switch was used disarms its switches too.
        save.ToggleObjectsState.Clear();
        // Once the states are cleared, the run walks back with S from the spawn at z = 8 through
        // the switch zone at z = 5, and the door must stay active.
        new GameSave().Save(save);
        GameLoop.Reset(dataPath);
        run = new CheckpointLevel();
        GameLoop.Run(1f);
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(1f);
        GameLoop.Release(KeyCode.S);
        Assert.True(run.door.activeSelf);
    }

    [Fact]
    public void ASaveOfAnotherLevelBringsTheInventoryButNoCheckpointAndTheNextSaveKeepsTheLevelName()
    {
        // This save names another level (LevelID 5) with checkpoint 0. It holds item 3 and marks
        // switch 1 as used.
        var earlier = new GameSaveFile { currentLevel = "3_Ogrod", LevelID = 5, CheckpointID = 0 };
        earlier.CollectedItems.Add(3);
        earlier.OwnedItems.Add(3);
        earlier.ToggleObjectsState[1] = true;
        new GameSave().Save(earlier);
        var run = new CheckpointLevel();
        GameLoop.Run(1f);
        // The inventory carries over but the checkpoint does not: the player stays near z = 0, the
        // door stays active, the checkpoint is not entered and the street is not unloaded.
        Assert.Equal(3, run.level.itemPanel.takedItemGrid.GetComponentInChildren<CollectedItemOnGrid>().id);
        Assert.True(run.level.player.transform.position.z < 0.01f);
        Assert.True(run.door.activeSelf);
        Assert.False(run.checkpoint.triggerEntered);
        Assert.True(run.street.GetChild(0).gameObject.activeSelf);

        // Walking forward for 2.5 s reaches the checkpoint. The new save takes this level's id 2
        // and checkpoint 0 but keeps currentLevel from the earlier save.
        GameLoop.Press(KeyCode.W);
        GameLoop.Run(2.5f);
        GameSaveFile save = new GameSave().Load();
        Assert.Equal("3_Ogrod", save.currentLevel);
        Assert.Equal(2, save.LevelID);
        Assert.Equal(0, save.CheckpointID);
    }

    // Main objectives.

    static Objective MainObjective(Objective.Type type, int id, Vector3 position)
    {
        // Same as a trigger zone, but marked as a main objective with the given id and type.
        Objective objective = Zone<Objective>("Objective " + id, position);
        objective.type = type;
        objective.mainObjective = true;
        objective.objectiveId = id;
        return objective;
    }

    [Fact]
    public void ObjectivesShowTheirTextOnStartRayItemAndTriggerAndAReachedOneNotAgain()
    {
        var level = new LevelScene();
        // Objective 1 fires at start from a zone out of the player's reach. Triggers 2 and 3 sit
        // behind the start at z = -2 and -4, and the test expects them in the order they are
        // reached.
        MainObjective(Objective.Type.atStart, 1, new Vector3(0f, -20f, 0f));
        // A small box at eye level (the zone's box sits 1.5 m above its object), in front of the item.
        Objective ray = MainObjective(Objective.Type.ray, 3, new Vector3(0f, 0.2f, 1.5f));
        ((BoxCollider)ray.GetComponent<Collider>()).size = Vector3.one * 0.3f;
        // The click is followed by 0.5 s of frames, longer than this 0.3 s timeToActive.
        ray.timeToActive = 0.3f;
        Item item = Host.Add<Item>("Item 5", null);
        item.transform.position = new Vector3(0f, 1.7f, 2.5f);
        item.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        item.id = 5;
        // Item 5 sits behind the ray box and carries onItem objective 4. With the onHit state, the
        // second click opens it, and objective 4 shows once Escape closes it.
        item.state = Item.ActiveState.onHit;
        item.gameObject.AddComponent<Objective>().mainObjective = true;
        item.GetComponent<Objective>().type = Objective.Type.onItem;
        item.GetComponent<Objective>().objectiveId = 4;
        MainObjective(Objective.Type.trigger, 2, new Vector3(0f, 0f, -2f));
        MainObjective(Objective.Type.trigger, 3, new Vector3(0f, 0f, -4f));
        GameLoop.Run(1f);
        Assert.True(level.mainObjectives.mainObjectivePanel.activeSelf);
        Assert.Equal("Objective 1", level.mainObjectives.textMainObjectiveName.text);

        // The first click reaches the ray objective, which deactivates its object and shows
        // objective 3.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(0.5f);
        Assert.False(ray.gameObject.activeSelf);
        Assert.Equal("Objective 3", level.mainObjectives.textMainObjectiveName.text);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        Assert.Equal("Objective 4", level.mainObjectives.textMainObjectiveName.text);

        // Walking back for 0.8 s enters the zone at z = -2. Objective 2 then shows in the banner
        // and the pause panel, and the banner hides after 7 s more.
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(0.8f);
        GameLoop.Release(KeyCode.S);
        GameLoop.Run(0.2f);
        Assert.Equal("Objective 2", level.mainObjectives.textMainObjectiveName.text);
        Assert.Equal("Objective 2", level.mainObjectives.pausePanelObjective.text);
        GameLoop.Run(7f);
        Assert.False(level.mainObjectives.mainObjectivePanel.activeSelf);

        // Walking on past z = -4 enters objective 3's zone, but 3 was already reached by the ray.
        // The panel stays hidden and the list holds 1, 3, 4, 2 with no second 3.
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(1f);
        GameLoop.Release(KeyCode.S);
        GameLoop.Run(1f);
        Assert.True(level.player.transform.position.z < -4.5f);
        Assert.False(level.mainObjectives.mainObjectivePanel.activeSelf);
        Assert.Equal(new[] { 1, 3, 4, 2 }, level.gameManager.objectives);
    }

    // Side stories in a level: story points on the way, and the Tab journal's buttons.

    static void SidePoint(int story, int point, float z)
    {
        // A plain trigger zone that counts as point number point of side story story.
        Objective objective = Zone<Objective>("Story " + story + " point " + point, new Vector3(0f, 0f, z));
        objective.type = Objective.Type.trigger;
        objective.sideObjectiveId = story;
        objective.objectiveId = point;
    }

    static Button Click(Component on, UnityEngine.Events.UnityAction action)
    {
        // Reuses the component's Button or adds one, then attaches the action, so journal elements
        // can be clicked through onClick.Invoke.
        Button button = on.GetComponent<Button>() ?? on.gameObject.AddComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }

    [Fact]
    public void FoundStoryPointsShowASavedNoticeAndTheJournalBrowsesThemAndAFinishedStoryUnlocks()
    {
        var save = new GameSaveFile();
        // Story 0 starts with points 0, 2 and 4 found ("10101"), while stories 1 and 2 are
        // complete. Points 1 at z = 2 and 3 at z = 4 are the two still missing.
        save.SideObjectives = new List<string> { "10101", "11111", "11111" };
        new GameSave().Save(save);
        // A SteamManager is present so that finishing story 0 can store its achievements.
        new GameObject("SteamManager").AddComponent<SteamManager>();
        var level = new LevelScene();
        ObjectivesPanelController journal = level.objectivesPanel;
        // The journal's story buttons are 0-based here, unlike the menu's 1-based video buttons.
        Button story1 = Click(journal.storiesButtons[0], () => journal.ShowStory(0));
        Button left = Click(journal.leftArrow.transform, () => journal.ChangeStoryOnArrow(true));
        Button right = Click(journal.rightArrow.transform, () => journal.ChangeStoryOnArrow(false));
        // Point 4 is the fifth child of pointsParent.
        Button point4 = Click(journal.pointsParent.GetChild(4), () => journal.ShowStoryPoint(4));
        Button back = Click(Host.Add<Button>("Back", journal.transform), journal.SetBackButtonAction);
        SidePoint(0, 1, 2f);
        SidePoint(0, 3, 4f);
        GameLoop.Run(1f);

        // After 0.6 s of walking, point 1 is found: its notice shows, "10101" becomes "11101", and
        // no achievement is stored yet.
        GameLoop.Press(KeyCode.W);
        GameLoop.Run(0.6f);
        Assert.True(level.sideObjectives.sideObjectivePanel.activeSelf);
        Assert.Equal("Story 0 point 1", level.sideObjectives.textSideObjectiveName.text);
        Assert.Equal("11101", journal.sideObjective_0);
        Assert.Empty(SteamUserStats.StoredAchievements);
        // Reaching point 3 completes the story as "11111". The notice names the story, and exactly
        // ach_03 then ach_06 are stored.
        GameLoop.Run(0.6f);
        GameLoop.Release(KeyCode.W);
        GameLoop.Run(2f);
        Assert.Equal("Story 0 point 3", level.sideObjectives.textSideObjectiveName.text);
        Assert.EndsWith(": Story 0", level.sideObjectives.textSideObjectiveStory.text);
        Assert.True(level.sideObjectives.sideObjectivesPanel.alpha > 0.9f);
        Assert.Equal("11111", journal.sideObjective_0);
        Assert.Equal(new[] { "ach_03", "ach_06" }, SteamUserStats.StoredAchievements);

        // Tab shows the journal on its stories list at alpha 1. A second Tab hides it and leaves
        // the time scale at 1.
        GameLoop.Tap(KeyCode.Tab);
        Assert.Equal(1f, journal.GetComponent<CanvasGroup>().alpha);
        Assert.True(journal.storiesPanel.activeSelf);
        Assert.Equal("5/5", journal.story1Points.text);
        Assert.Equal("Story 0", journal.story1Name.text);
        story1.onClick.Invoke();
        Assert.True(journal.storyPanel.activeSelf);
        Assert.Equal("Story 0 point 0", journal.pointNameText.text);
        // The left arrow is hidden on point 0 and the right arrow on point 4; the arrows move one
        // point at a time.
        Assert.False(journal.leftArrow.activeSelf);
        right.onClick.Invoke();
        Assert.Equal("Story 0 point 1", journal.pointNameText.text);
        Assert.Equal("Story 0 point 1 description", journal.pointDescriptionText.text);
        Assert.True(journal.leftArrow.activeSelf);
        point4.onClick.Invoke();
        Assert.Equal("Story 0 point 4", journal.pointNameText.text);
        Assert.False(journal.rightArrow.activeSelf);
        left.onClick.Invoke();
        Assert.Equal("Story 0 point 3", journal.pointNameText.text);
        // Back leaves a story's points for the stories list.
        back.onClick.Invoke();
        Assert.True(journal.storiesPanel.activeSelf);
        GameLoop.Tap(KeyCode.Tab);
        Assert.Equal(0f, journal.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, Time.timeScale);
    }

    // Story beats.

    static Plot StoryBeat(Plot.Type type, int id, Vector3 position)
    {
        // Each plot gets the clip named after its id, so the tests identify the voice by the name
        // of the last one-shot played.
        Plot plot = Zone<Plot>("Plot " + id, position);
        plot.type = type;
        plot.id = id;
        plot.audioClip = Resources.Load<AudioClip>("Audio/Plot " + id);
        return plot;
    }

    [Fact]
    public void StoryBeatsPlayTheirVoiceAndSubtitleOnceAndATargetedOneTurnsTheLockedPlayer()
    {
        // A beat that plays at the level's load may start before the level's own objects.
        StoryBeat(Plot.Type.onAwake, 0, new Vector3(0f, -20f, 0f));
        var level = new LevelScene();
        // The voice source records its clips in OneShots, and the test reads their names and
        // count.
        AudioSource voice = level.voice.GetComponent<AudioSource>();
        Plot ray = StoryBeat(Plot.Type.ray, 2, new Vector3(0f, 0.2f, 1.5f));
        ((BoxCollider)ray.GetComponent<Collider>()).size = Vector3.one * 0.3f;
        Item item = Host.Add<Item>("Item 5", null);
        item.transform.position = new Vector3(0f, 1.7f, 2.5f);
        item.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        item.id = 5;
        item.playPlot = true;
        item.gameObject.AddComponent<Plot>().type = Plot.Type.item;
        item.GetComponent<Plot>().id = 3;
        item.GetComponent<Plot>().audioClip = Resources.Load<AudioClip>("Audio/Plot 3");
        // Plot 1 at z = -2 aims at a target at x = 5, to the player's right. Once the player turns
        // toward it, holding S moves the player toward -x, through the second plot 1 and plot 5.
        Plot trigger = StoryBeat(Plot.Type.trigger, 1, new Vector3(0f, 0f, -2f));
        trigger.target = Host.Add<Transform>("Plot 1 point", null);
        trigger.target.position = new Vector3(5f, 1.7f, -2f);
        // This second plot has the same id 1. Five one-shots and the plots list 0, 2, 3, 1, 5 show
        // it never plays.
        StoryBeat(Plot.Type.trigger, 1, new Vector3(-3.5f, 0f, -1f));
        Objective objective = StoryBeat(Plot.Type.trigger, 5, new Vector3(-4f, 0f, -1f)).gameObject.AddComponent<Objective>();
        objective.mainObjective = true;
        objective.objectiveId = 6;
        GameLoop.Run(0.5f);
        Assert.Equal("Plot 0", level.tipBox.tipBox.text);
        Assert.Equal("Plot 0", voice.OneShots[^1].name);

        // The first click reaches the ray plot, which deactivates it and shows plot 2. The second
        // click opens item 5 and plays its plot 3, and Escape later leaves item view.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(0.5f);
        Assert.False(ray.gameObject.activeSelf);
        Assert.Equal("Plot 2", level.tipBox.tipBox.text);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(0.5f);
        Assert.Equal("Plot 3", level.tipBox.tipBox.text);
        GameLoop.Run(3f);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        Assert.False(level.items.viewItemMode);

        // Entering plot 1 turns off movement and the ray. Within another second the camera faces
        // the target, with forward.x above 0.8, and control returns.
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(0.8f);
        Assert.False(level.fpc.enabled);
        Assert.False(level.ray.enabled);
        Assert.Equal("Plot 1", level.tipBox.tipBox.text);
        Assert.Equal("Plot 1", voice.OneShots[^1].name);
        GameLoop.Run(1f);
        Assert.True(level.camera.transform.forward.x > 0.8f);
        Assert.True(level.fpc.enabled);
        Assert.True(level.ray.enabled);

        // Still holding S, now facing +x, the player moves to x below -2 through the second plot 1
        // and plot 5.
        GameLoop.Run(1f);
        GameLoop.Release(KeyCode.S);
        Assert.True(level.player.transform.position.x < -2f);
        Assert.True(level.fpc.enabled);
        Assert.Equal(5, voice.OneShots.Count);
        Assert.Equal(new[] { 0, 2, 3, 1, 5 }, level.gameManager.plots);
        // A plot without a target gives its objective after a targeted one.
        GameLoop.Run(3.5f);
        Assert.Equal("Objective 6", level.mainObjectives.textMainObjectiveName.text);
    }

    [Fact]
    public void AnAnimatedTargetStartsAndHoldsThePlayerForTheUnlockTime()
    {
        var level = new LevelScene();
        // The zone at the origin, where the player starts, fires at once. Its Animator target
        // starts disabled.
        Plot plot = StoryBeat(Plot.Type.trigger, 4, Vector3.zero);
        plot.unlockTime = 2f;
        plot.target = Host.Add<Animator>("Ghost", null).transform;
        plot.target.position = new Vector3(0f, 1.7f, 5f);
        plot.target.GetComponent<Animator>().enabled = false;
        // At 1.5 s the target's animator runs while movement and ray are locked. By 2.5 s, past
        // the 2 s unlockTime, both are back.
        GameLoop.Run(1.5f);
        Assert.True(plot.target.GetComponent<Animator>().enabled);
        Assert.False(level.fpc.enabled);
        Assert.False(level.ray.enabled);

        GameLoop.Run(1f);
        Assert.True(level.fpc.enabled);
        Assert.True(level.ray.enabled);

        // A plot without an id holds the player for its unlock time too, then gives the look back.
        Plot plain = StoryBeat(Plot.Type.trigger, -1, Vector3.zero);
        plain.unlockTime = 2f;
        plain.target = Host.Add<Transform>("Window", null);
        plain.target.position = new Vector3(5f, 1.7f, 0f);
        GameLoop.Run(1.5f);
        Assert.True(level.fpc.lockCam);
        GameLoop.Run(1f);
        Assert.False(level.fpc.lockCam);
    }
}

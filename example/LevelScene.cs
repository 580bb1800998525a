/*
 * Builds one game level's whole object tree in code and wires the game's components to each other
 * and to assets loaded by path from Resources. The constructor runs top to bottom: it deactivates
 * the root, creates each object through Add under that root, sets every reference and starting
 * state, and activates the root only at the end, so Awake and OnEnable see finished wiring. Later
 * steps read components that earlier steps added, such as the main camera's effects, the death
 * screen and the story buttons, so the order of the blocks matters. SettingsPanel supplies the
 * settings screen inside the pause menu's options group.
 */
using System.Collections.Generic;
using BeautifyEffect;
using SmartFPController;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's part for a game level: the objects that every level scene holds (a floor, the player
/// with its cameras and arms, the game's managers, the level's UI with the pause menu and its
/// settings), with the game's components wired as the Inspector would. Everything is built under an
/// inactive root and then woken in scene order, as a scene load does; a test adds its job's own
/// objects and steps the loop.
/// </summary>
public class LevelScene
{
    /// <summary>
    /// Every object the constructor makes hangs under this root, so its active state decides when
    /// the whole level wakes.
    /// </summary>
    readonly GameObject root = new GameObject("Level scene");
    public readonly BoxCollider floor;
    public readonly PlayerController player;
    public readonly FirstPersonController fpc;
    public readonly CharacterController controller;
    /// <summary>
    /// Both cameras follow the player: itemCamera is a child of camera, which is a child of the
    /// player body.
    /// </summary>
    public readonly Camera camera, itemCamera;
    public readonly ArmsController arms;
    public readonly GameManager gameManager;
    public readonly SettingsPanel settings;
    public readonly CameraControll cameraControll;
    public readonly CursorController cursor;
    public readonly RayController ray;
    public readonly DragRigidbody drag;
    public readonly ItemsController items;
    public readonly ItemsDB itemsDB;
    public readonly ItemPanelContoller itemPanel;
    public readonly EyeMaskController eyeMask;
    public readonly MusicBox music;
    public readonly MadnessEffect madness;
    public readonly PlotController plot;
    public readonly VoiceController voice;
    public readonly ObjectivesDB objectivesDB;
    public readonly UIController ui;
    public readonly Transform canvas;
    public readonly BlackScreen blackScreen;
    public readonly TipBoxController tipBox;
    public readonly TipsManager tips;
    public readonly MainObjectivesManager mainObjectives;
    public readonly SideObjectivesManager sideObjectives;
    public readonly ObjectivesPanelController objectivesPanel;
    public readonly PausePanelController pause;

    public LevelScene()
    {
        // Deactivated before anything is added: components created under an inactive parent get no
        // Awake or OnEnable until the root is switched on at the end, so no script runs on
        // half-set fields.
        root.SetActive(false);
        floor = Add<BoxCollider>("Floor");
        // A 100 by 1 by 100 m box centred at y = -0.5 has its top face at -0.5 + 0.5 = 0, so the
        // player stands on y = 0.
        floor.size = new Vector3(100f, 1f, 100f);
        floor.transform.position = new Vector3(0f, -0.5f, 0f);

        // The player; FirstPersonController brings its CharacterController, head bob and footsteps.
        GameObject body = Add<SmartInputManager>("Player").gameObject;
        // The Player tag marks this body as the player for any lookup by tag.
        body.tag = "Player";
        // Ignore Raycast: the game's sight lines to the camera (Madness, ImpaledStatueEvent,
        // ColumnGuyEvent: Linecast with the default layers) pass through the player's own capsule.
        body.layer = 2;
        fpc = body.AddComponent<FirstPersonController>();
        fpc.cameraOffset = new Vector3(0f, -0.3f, 0f);   // eyes at 1.7 m on the 2 m capsule
        // Read only after FirstPersonController is added, since that is what puts the
        // CharacterController on the body.
        controller = body.GetComponent<CharacterController>();
        player = body.AddComponent<PlayerController>();
        // Parented to the body so it moves with the player; the MainCamera tag makes it
        // Camera.main.
        camera = Add<Camera>("Main Camera", body.transform);
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 1.7f, 0f);
        // Every effect that later lines fetch from the main camera with GetComponent is added
        // here: CameraControll takes Beautify, SSREffect and HxVolumetricCamera, MadnessEffect
        // takes Fisheye and BlurOptimized, PlotController the vignette; a type left out of this
        // list leaves that field null.
        foreach (System.Type effect in new[] { typeof(AudioListener), typeof(Beautify), typeof(SSAOPro), typeof(NoiseAndGrain),
                     typeof(BlurOptimized), typeof(MotionBlur), typeof(Fisheye), typeof(VignetteAndChromaticAberration),
                     typeof(AmplifyColorEffect), typeof(SSREffect), typeof(HxVolumetricCamera) })
            camera.gameObject.AddComponent(effect);
        player.fpc = fpc;
        player.playerCamera = camera.gameObject;
        // Prefabs and clips load by path from a Resources folder; a missing asset gives null
        // rather than an exception.
        player.animationBody = Resources.Load<GameObject>("Prefabs/AnimationBody");
        player.tirednessClip = Clip("Tiredness");
        // The item camera is a child of the main camera, so it shares its position and view.
        itemCamera = Add<Camera>("Item camera", camera.transform);
        itemCamera.tag = "CurrentItemCamera";
        // A culling mask of 0 draws no layer and Depth clears only the depth buffer, so until
        // CameraControll hands it other masks it adds nothing over the main camera's image.
        itemCamera.cullingMask = 0;
        itemCamera.clearFlags = CameraClearFlags.Depth;
        itemCamera.gameObject.AddComponent<SSREffect>();
        itemCamera.gameObject.AddComponent<HxVolumetricCamera>();
        // ItemsRay gets the item camera and an all-layers mask (-1 sets all 32 bits); it starts
        // disabled, and ItemsController holds it through items.itemsRay.
        ItemsRay itemsRay = itemCamera.gameObject.AddComponent<ItemsRay>();
        itemsRay.mainCam = itemCamera;
        itemsRay.itemMask = -1;
        itemsRay.enabled = false;

        // ArmsController shares its object with an Animator and hangs under the main camera, so
        // the arms follow the view.
        arms = Add<Animator>("Arms", camera.transform).gameObject.AddComponent<ArmsController>();
        Transform model = Add<Transform>("Arms model", arms.transform);
        arms.armsObject = model.gameObject;
        arms.faceOfTerrorMask = Add<SkinnedMeshRenderer>("Terror mask", model);
        arms.secondMask = Add<MeshRenderer>("Eye mask", model);
        arms.jonathanMask = Add<MeshRenderer>("Jonathan mask", model);
        arms.cultistMask = Add<MeshRenderer>("Cultist mask", model);
        // The four masks start disabled and the arms model inactive, so nothing of the arms is
        // drawn at load.
        arms.faceOfTerrorMask.enabled = arms.secondMask.enabled = arms.jonathanMask.enabled = arms.cultistMask.enabled = false;
        model.gameObject.SetActive(false);

        // An inactive object carrying Beautify and SSAOPro, given to SettingsPanel as the
        // settings' cameraPrefab; being inactive, its components do not wake with the scene.
        GameObject gameCamera = Add<Beautify>("Game camera prefab").gameObject;
        gameCamera.AddComponent<SSAOPro>();
        gameCamera.SetActive(false);

        // GameManager shares an object with an AudioSource and gets the player's body transform.
        gameManager = Add<AudioSource>("Game manager").gameObject.AddComponent<GameManager>();
        gameManager.player = body.transform;
        // Saved in the level scenes (hidden in the Inspector); only IsAmanda turns the Tab journal off.
        gameManager.canOpenHistoryPanel = true;

        cameraControll = Add<CameraControll>("Camera controll");
        // Chained assignments give two fields one value: mainCamera and mainCam are both the main
        // camera, itemCamera and currentItemMask both the item camera.
        cameraControll.mainCamera = cameraControll.mainCam = camera;
        cameraControll.itemCamera = cameraControll.currentItemMask = itemCamera;
        cameraControll.beautify = camera.GetComponent<Beautify>();
        // While an item is viewed the item camera draws the scene and the main camera only the item
        // layer (9) over it; afterwards ChangeSettings gives the main camera currentItemCamMask back.
        cameraControll.mainCamMask = 1 << 9;
        // -1 has every bit set, so the mask given back to the main camera covers all layers; the 1
        // << 9 above is 512, layer 9 alone.
        cameraControll.currentItemCamMask = -1;
        // These GetComponent calls must come after the effect list and the item camera's own two
        // AddComponent calls, or they return null.
        cameraControll.ssrMainCam = camera.GetComponent<SSREffect>();
        cameraControll.ssrCurrentCam = itemCamera.GetComponent<SSREffect>();
        cameraControll.hxVolumetricCMainCam = camera.GetComponent<HxVolumetricCamera>();
        cameraControll.hxVolumetricCCurrentCam = itemCamera.GetComponent<HxVolumetricCamera>();
        cameraControll.fpc = fpc;

        // One RayController is shared: ItemsController, PlotController and PausePanelController
        // all get this instance.
        ray = Add<RayController>("Ray");
        drag = Add<DragRigidbody>("Drag rigidbody");
        // DragRigidbody gets the main camera and an all-layers mask.
        drag.cam = camera;
        drag.mask = -1;

        items = Add<AudioSource>("Items").gameObject.AddComponent<ItemsController>();
        // ItemsController's audio source is the one on its own object; its cameras and ray come
        // from objects built above.
        items.audioSource = items.GetComponent<AudioSource>();
        items.itemsRay = itemsRay;
        items.mainCam = camera;
        items.rayController = ray;
        items.mask = -1;
        itemsDB = Add<ItemsDB>("Items DB");
        // Xml("Items") loads Xmls/Items as a TextAsset; ObjectivesDB and UIController get their
        // XML the same way.
        itemsDB.itemsXML = Xml("Items");
        eyeMask = Add<AudioSource>("Eye mask").gameObject.AddComponent<EyeMaskController>();
        eyeMask.putOnClip = Clip("Mask on");

        music = Add<MusicBox>("Music box");
        music.normalWorldClip = Clip("Normal world");
        music.darkWorldClip = Clip("Dark world");
        madness = Add<MadnessEffect>("Madness");
        // These two lookups depend on Fisheye and BlurOptimized being in the main camera's effect
        // list.
        madness.fisheye = camera.GetComponent<Fisheye>();
        madness.blur = camera.GetComponent<BlurOptimized>();
        // Two audio sources sit on children of the Madness object, one for the heartbeat clips and
        // one for the groans.
        madness.audioSourceHeartbeat = Add<AudioSource>("Heartbeat", madness.transform);
        madness.audioSourceGroan = Add<AudioSource>("Groans", madness.transform);
        madness.slowHeartBeat = Clip("Slow heartbeat");
        madness.fastHeartBeat = Clip("Fast heartbeat");
        // Each pool is a two-clip list, e.g. Groan 1a and Groan 1b loaded from Audio/.
        madness.groansPool1 = Clips("Groan 1a", "Groan 1b");
        madness.groansPool2 = Clips("Groan 2a", "Groan 2b");
        madness.groansPool3 = Clips("Groan 3a", "Groan 3b");
        plot = Add<PlotController>("Plot");
        plot.vignette = camera.GetComponent<VignetteAndChromaticAberration>();
        plot.fpc = fpc;
        plot.cameraTransform = camera.transform;
        plot.rayController = ray;
        voice = Add<AudioSource>("Voice").gameObject.AddComponent<VoiceController>();
        // Clips with one name gives a one-element list.
        voice.takeDamage = Clips("Damage");
        voice.death = Clips("Death");
        objectivesDB = Add<ObjectivesDB>("Objectives DB");
        objectivesDB.objectivesXML = Xml("Objectives");
        objectivesDB.plotsXML = Xml("Plots");
        objectivesDB.sideObjectivesXML = Xml("SideObjectives");
        ui = Add<UIController>("UI");
        ui.interfaceXML = Xml("Interface");
        // An empty array gives UIController no localized labels of its own; the settings screen's
        // labels belong to its TextsDatabase.
        ui.localizedTexts = new LocalizedText[0];

        // The level's UI; the settings sit in the pause menu's options, and GameManager applies them.
        canvas = Add<RectTransform>("Canvas_UI");
        cursor = Add<CursorController>("Cursor", canvas);
        // The cursor's Image sits on its own object; padlock and loupe load twice from the same
        // path, once as a Sprite and once as a Texture2D, since Resources.Load filters by type.
        cursor.cursorImg = cursor.gameObject.AddComponent<Image>();
        cursor.normal = Resources.Load<Sprite>("Cursors/Normal");
        cursor.handTake = Resources.Load<Sprite>("Cursors/Hand take");
        cursor.handMove = Resources.Load<Sprite>("Cursors/Hand move");
        cursor.loup = Resources.Load<Sprite>("Cursors/Loupe");
        cursor.padlock = Resources.Load<Sprite>("Cursors/Padlock");
        cursor.door = Resources.Load<Sprite>("Cursors/Door");
        cursor.handText = Resources.Load<Texture2D>("Cursors/Hand");
        cursor.moveText = Resources.Load<Texture2D>("Cursors/Move");
        cursor.padlockText = Resources.Load<Texture2D>("Cursors/Padlock");
        cursor.loupeText = Resources.Load<Texture2D>("Cursors/Loupe");

        // Every button group sits under one Item panel and is made inactive by Group.
        itemPanel = Add<ItemPanelContoller>("Item UI", canvas);
        Transform itemUI = Add<Transform>("Item panel", itemPanel.transform);
        itemPanel.itemPanel = itemUI.gameObject;
        itemPanel.readElementsGroups = Group("Read", itemUI, false);
        itemPanel.useElementsGroups = Group("Use", itemUI, false);
        itemPanel.holdElementsGroups = Group("Hold", itemUI, false);
        itemPanel.readViewElementsGroups = Group("Read view", itemUI, false);
        itemPanel.singleBtnElementsGroups = Group("Single button", itemUI, false);
        itemPanel.coupleBtnsElementsGroups = Group("Couple buttons", itemUI, false);
        itemPanel.toDressBtnsElementsGroups = Group("To dress buttons", itemUI, false);
        itemPanel.telephoneBtnsElementsGroup = Group("Telephone buttons", itemUI, false);
        itemPanel.telephoneBtnSingleElementsGroup = Group("Telephone button", itemUI, false);
        itemPanel.universalElementsGroup = Group("Universal button", itemUI, false);
        // The universal button goes inside its group with a Text on its own object; the Dress text
        // goes inside the to-dress group.
        itemPanel.btn = Add<Button>("Universal", itemPanel.universalElementsGroup.transform);
        itemPanel.btn.gameObject.AddComponent<Text>();
        itemPanel.buttonDress = Add<Text>("Dress", itemPanel.toDressBtnsElementsGroups.transform);
        // itemUI is turned off last; its children keep their own active flags, so they return as
        // set when it is turned on.
        itemUI.gameObject.SetActive(false);
        // The text panel and the collected-items grid stay outside the Item panel and active; the
        // grid is hidden by alpha 0 instead.
        itemPanel.textElementsGroup = Group("Item text panel", itemPanel.transform);
        itemPanel.itemText = Add<Text>("Item text", itemPanel.textElementsGroup.transform);
        itemPanel.gridItemGroup = Group("Collected items", itemPanel.transform);
        itemPanel.gridItemGroup.alpha = 0f;
        itemPanel.takedItemGrid = itemPanel.gridItemGroup.transform;
        itemPanel.takedItemPrefab = Resources.Load<GameObject>("Prefabs/TakedItem");

        blackScreen = Add<CanvasGroup>("Black screen", canvas).gameObject.AddComponent<BlackScreen>();
        // deathScreen must be set before the Statement calls, which parent each statement panel to
        // it.
        blackScreen.deathScreen = Add<Transform>("Death screen", blackScreen.transform).gameObject;
        blackScreen.deathStatement = Statement("Death");
        blackScreen.madnessStatement = Statement("Madness");
        blackScreen.catchStatement = Statement("Caught");
        // The death screen is turned off after its three panels are added; each panel is also off
        // by itself.
        blackScreen.deathScreen.SetActive(false);
        tipBox = Add<Text>("Tip box", canvas).gameObject.AddComponent<TipBoxController>();
        // The Text on the same object, which Add put there before TipBoxController was added.
        tipBox.tipBox = tipBox.GetComponent<Text>();
        tips = Add<AudioSource>("Tips", canvas).gameObject.AddComponent<TipsManager>();
        // A CanvasGroup at alpha 0 keeps the tip invisible while its object stays active.
        tips.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        tips.tipTextbox = Add<Text>("Tip", tips.transform);

        // Each objectives manager shares an object with the AudioSource for its sound and gets a
        // panel of its own; the main panel starts inactive.
        mainObjectives = Add<AudioSource>("Main objective", canvas).gameObject.AddComponent<MainObjectivesManager>();
        mainObjectives.audioClip = Clip("Objective");
        mainObjectives.mainObjectivePanel = Add<Transform>("Main objective panel", mainObjectives.transform).gameObject;
        mainObjectives.backgroundImage = Add<Image>("Background", mainObjectives.mainObjectivePanel.transform);
        mainObjectives.textMainObjective = Add<Text>("Objective", mainObjectives.mainObjectivePanel.transform);
        mainObjectives.textMainObjectiveName = Add<Text>("Objective name", mainObjectives.mainObjectivePanel.transform);
        mainObjectives.mainObjectivePanel.SetActive(false);
        sideObjectives = Add<AudioSource>("Side objective", canvas).gameObject.AddComponent<SideObjectivesManager>();
        sideObjectives.audioClip = Clip("Side objective");
        // Group makes the side panel inactive; sideObjectivePanel is the same object as this
        // CanvasGroup.
        sideObjectives.sideObjectivesPanel = Group("Side objective panel", sideObjectives.transform, false);
        sideObjectives.sideObjectivePanel = sideObjectives.sideObjectivesPanel.gameObject;
        sideObjectives.textSideObjectiveName = Add<Text>("Name", sideObjectives.sideObjectivePanel.transform);
        sideObjectives.textSideObjectiveStory = Add<Text>("Story", sideObjectives.sideObjectivePanel.transform);

        // The Tab journal of the three side stories: the story list, one story's five points.
        objectivesPanel = Add<ObjectivesPanelController>("Side stories panel", canvas);
        // Alpha 0 with interactable and blocksRaycasts off keeps the journal invisible and out of
        // UI clicks while its object stays active.
        CanvasGroup journal = objectivesPanel.gameObject.AddComponent<CanvasGroup>();
        journal.alpha = 0f;
        journal.interactable = journal.blocksRaycasts = false;
        Transform stories = Add<Transform>("Stories", objectivesPanel.transform), story = Add<Transform>("Story", objectivesPanel.transform);
        objectivesPanel.storiesPanel = stories.gameObject;
        objectivesPanel.storyPanel = story.gameObject;
        objectivesPanel.normalButton = Resources.Load<Sprite>("Stories/Button");
        objectivesPanel.highlightButton = Resources.Load<Sprite>("Stories/Button highlight");
        // Three story frames, each with a button image; storiesButtons gets them in order, so
        // index 0 is story 1. For i = 2 the frame sprite path is Stories/Story 2 button.
        for (int i = 1; i <= 3; i++)
        {
            Image frame = Add<Image>("Story " + i, stories);
            frame.sprite = Resources.Load<Sprite>("Stories/Story " + i + " button");
            objectivesPanel.storiesButtons.Add(Add<Image>("Button", frame.transform));
        }
        // Indices 0 to 2 exist only because the loop above added three images; each name and
        // points text is a child of its button image.
        objectivesPanel.story1Name = Add<Text>("Name", objectivesPanel.storiesButtons[0].transform);
        objectivesPanel.story2Name = Add<Text>("Name", objectivesPanel.storiesButtons[1].transform);
        objectivesPanel.story3Name = Add<Text>("Name", objectivesPanel.storiesButtons[2].transform);
        objectivesPanel.story1Points = Add<Text>("Points", objectivesPanel.storiesButtons[0].transform);
        objectivesPanel.story2Points = Add<Text>("Points", objectivesPanel.storiesButtons[1].transform);
        objectivesPanel.story3Points = Add<Text>("Points", objectivesPanel.storiesButtons[2].transform);
        objectivesPanel.story1Logo = Resources.Load<Sprite>("Stories/Story 1 logo");
        objectivesPanel.story2Logo = Resources.Load<Sprite>("Stories/Story 2 logo");
        objectivesPanel.story3Logo = Resources.Load<Sprite>("Stories/Story 3 logo");
        objectivesPanel.storyLogoImage = Add<Image>("Logo", story);
        objectivesPanel.storyNameText = Add<Text>("Story name", story);
        objectivesPanel.pointNameText = Add<Text>("Point name", story);
        objectivesPanel.pointDescriptionText = Add<Text>("Point description", story);
        objectivesPanel.pictureField = Add<Image>("Picture", story);
        objectivesPanel.leftArrow = Add<Button>("Left arrow", story).gameObject;
        objectivesPanel.rightArrow = Add<Button>("Right arrow", story).gameObject;
        objectivesPanel.pointsParent = Add<Transform>("Points", story);
        objectivesPanel.filledStoryPoint = Resources.Load<Sprite>("Stories/Point filled");
        objectivesPanel.emptyStoryPoint = Resources.Load<Sprite>("Stories/Point empty");
        objectivesPanel.highlightStoryPoint = Resources.Load<Sprite>("Stories/Point highlight");
        objectivesPanel.selectedStoryPoint = Resources.Load<Sprite>("Stories/Point selected");
        // Five point images under pointsParent and five pictures per story, added in point order;
        // for i = 5 the third story loads Stories/Story 3 picture 5.
        for (int i = 1; i <= 5; i++)
        {
            Add<Image>("Point " + i, objectivesPanel.pointsParent);
            objectivesPanel.story1Pictures.Add(Resources.Load<Sprite>("Stories/Story 1 picture " + i));
            objectivesPanel.story2Pictures.Add(Resources.Load<Sprite>("Stories/Story 2 picture " + i));
            objectivesPanel.story3Pictures.Add(Resources.Load<Sprite>("Stories/Story 3 picture " + i));
        }
        // Both journal screens start inactive inside the journal.
        stories.gameObject.SetActive(false);
        story.gameObject.SetActive(false);

        // The pause menu: the menu with the current objective, the options (the settings) and the
        // developers' level panels.
        pause = Add<PausePanelController>("Pause", canvas);
        pause.rayController = ray;
        pause.pausePanel = Add<Transform>("Pause panel", pause.transform).gameObject;
        // The menu group stays active while the options group starts inactive at alpha 0, and the
        // whole settings screen is built inside it.
        pause.menuGroup = Group("Menu", pause.pausePanel.transform);
        pause.optionsGroup = Group("Options", pause.pausePanel.transform, false);
        pause.optionsGroup.alpha = 0f;
        // SettingsPanel puts its controls under the options group but its light and
        // ShadowsController under that group's transform.root, which is this scene's root object.
        settings = new SettingsPanel(pause.optionsGroup.transform, gameCamera);
        // GameManager gets the SettingsManager built just above.
        gameManager.settingsManager = settings.settings;
        pause.optionsBack = Add<Button>("Options back", pause.optionsGroup.transform);
        pause.levelPanels = Add<Transform>("Level panels", pause.pausePanel.transform).gameObject;
        pause.levelPanels.SetActive(false);
        // The objective line shown in the pause menu belongs to MainObjectivesManager but sits in
        // the menu group.
        mainObjectives.objectivesPausePanel = Add<Transform>("Objective", pause.menuGroup.transform).gameObject;
        mainObjectives.pausePanelObjective = Add<Text>("Objective text", mainObjectives.objectivesPausePanel.transform);
        // The pause panel is switched off only after all its parts are in place.
        pause.pausePanel.SetActive(false);
        // The EventSystem sits directly under the root, outside the canvas.
        pause.eventSystem = Add<EventSystem>("EventSystem");

        // Turning the root on last wakes every object built above with all references set; objects
        // left inactive stay asleep.
        root.SetActive(true);
    }

    /// <summary>
    /// A null parent means the root, so no object is created at the top of the hierarchy, where it
    /// would wake at once.
    /// </summary>
    T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Host.Add<T>(name, parent ?? root.transform);
    }

    /// <summary>
    /// With active false the object and its children stay asleep even after the root wakes.
    /// </summary>
    CanvasGroup Group(string name, Transform parent, bool active = true)
    {
        CanvasGroup group = Add<CanvasGroup>(name, parent);
        group.gameObject.SetActive(active);
        return group;
    }

    // A statement of the death screen, in a panel of its own that SetDeathScreen shows.
    Text Statement(string name)
    {
        // For name Death this adds an inactive Death panel holding a Text named Death statement.
        Transform panel = Add<Transform>(name + " panel", blackScreen.deathScreen.transform);
        panel.gameObject.SetActive(false);
        return Add<Text>(name + " statement", panel);
    }

    /// <summary>
    /// Each loader prefixes a Resources folder: Xml("Plots") loads Xmls/Plots, Clip("Mask on")
    /// loads Audio/Mask on.
    /// </summary>
    static TextAsset Xml(string name) { return Resources.Load<TextAsset>("Xmls/" + name); }
    static AudioClip Clip(string name) { return Resources.Load<AudioClip>("Audio/" + name); }
    /// <summary>
    /// ConvertAll runs Clip on each name in order, so the list keeps the names' order.
    /// </summary>
    static List<AudioClip> Clips(params string[] names) { return new List<AudioClip>(System.Array.ConvertAll(names, Clip)); }
}

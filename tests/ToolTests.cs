/*
 * Drives developer debug-key scripts, camera and field-of-view helpers, an old start menu and
 * small utility types through a simulated game loop, then checks the state they leave behind. Each
 * test builds its objects with Host.Add and the local Make helper and assigns the scripts' fields
 * directly. It then advances frames with GameLoop.Step, Run or Tap and asserts on active flags,
 * transforms and other values. Fields are always assigned before the first Step or Run, so the
 * scripts run with their references already in place.
 */
using System.IO;
using System.Xml.Serialization;
using BeautifyEffect;
using com.ootii.Cameras;
using ELVIVEX.SuperLevelOptimizer;
using TalvoRia.Common.Utils;
using TalvoRia.SafeRemoveComponent;
using UMA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.SceneUtils;
using Xunit;

/// <summary>Developer tools and leftover scripts: debug keys, test scripts and helpers for callers.</summary>
public class ToolTests : GameTest
{
    /// <summary>
    /// Builds a named GameObject with a chosen active flag, so tests can start some objects hidden
    /// and later see a key turn them on.
    /// </summary>
    static GameObject Make(string name, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    [Fact]
    public void TheDebugKeysShakeTheCameraToggleObjectsPlayTheClipAndSwitchCameras()
    {
        // A known local position gives the shake check an exact value to compare against once
        // shaking stops.
        Camera camera = Host.Add<Camera>("Camera", null);
        camera.transform.localPosition = new Vector3(0f, 1.7f, 0f);
        CameraShake shake = camera.gameObject.AddComponent<CameraShake>();
        GameObject keys = Make("Debug keys");
        EnabledCursor cursorKey = keys.AddComponent<EnabledCursor>();
        cursorKey.go = Make("Cursor");
        ShowObjectOnP showKey = keys.AddComponent<ShowObjectOnP>();
        showKey.g = Make("Shown on P", false);
        ToggleObjectsOnG swapKey = keys.AddComponent<ToggleObjectsOnG>();
        swapKey.a = Make("A");
        swapKey.b = Make("B", false);
        keys.AddComponent<lll>();
        keys.AddComponent<SpawnMonster>();
        PlayClipOnB clipKey = Host.Add<Animation>("Animated", null).gameObject.AddComponent<PlayClipOnB>();
        clipKey.animClip = Resources.Load<AnimationClip>("Animations/Test");
        SwitchCamera switcher = keys.AddComponent<SwitchCamera>();
        switcher.cameras = new[] { Make("Camera 1"), Make("Camera 2"), Make("Camera 3") };
        // After one frame the switcher is expected to leave only the first of its three cameras
        // active.
        GameLoop.Step();
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(switcher.cameras, o => o.activeSelf));

        // Tapping V must move the camera away from its rest position. After 0.2 s of frames the
        // shake flag is cleared and the position is back exactly at (0, 1.7, 0).
        GameLoop.Tap(KeyCode.V);
        Assert.NotEqual(new Vector3(0f, 1.7f, 0f), camera.transform.localPosition);
        GameLoop.Run(0.2f);
        Assert.False(shake.shake);
        Assert.Equal(new Vector3(0f, 1.7f, 0f), camera.transform.localPosition);

        // C toggles the cursor object: the first tap hides it and the second shows it again.
        GameLoop.Tap(KeyCode.C);
        Assert.False(cursorKey.go.activeSelf);
        GameLoop.Tap(KeyCode.C);
        Assert.True(cursorKey.go.activeSelf);
        GameLoop.Tap(KeyCode.P);
        Assert.True(showKey.g.activeSelf);
        // G swaps the two objects: A starts active and B inactive, and one tap reverses both.
        GameLoop.Tap(KeyCode.G);
        Assert.False(swapKey.a.activeSelf);
        Assert.True(swapKey.b.activeSelf);
        GameLoop.Tap(KeyCode.B);
        Animation animation = clipKey.GetComponent<Animation>();
        Assert.Same(clipKey.animClip, animation.clip);
        Assert.True(animation.isPlaying);

        // Left from index 0 wraps to the last camera (index 2). Two Right taps then go 2 to 0 to
        // 1, which gives false, true, false.
        GameLoop.Tap(KeyCode.LeftArrow);
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(switcher.cameras, o => o.activeSelf));
        GameLoop.Tap(KeyCode.RightArrow);
        GameLoop.Tap(KeyCode.RightArrow);
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(switcher.cameras, o => o.activeSelf));
    }

    [Fact]
    public void TheFovSliderStartsAtTheMainCameraAndSetsBothCameras()
    {
        // Saved progress for the level is cleared before the scene is built, and the slider is
        // then expected to start at 60 from the level's camera.
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("1_Piwnica");
        var level = new LevelScene();
        GameLoop.Run(1f);
        FOV fov = Host.Add<FOV>("FOV", level.canvas);
        fov.slider = Host.Add<Slider>("FOV slider", fov.transform);
        fov.slider.minValue = 40f;
        fov.slider.maxValue = 100f;
        // The listener makes any slider change call Changing at once, so the asserts after setting
        // 90 need no extra frame.
        fov.slider.onValueChanged.AddListener(v => fov.Changing());
        fov.text = Host.Add<Text>("FOV value", fov.transform);
        GameLoop.Step();
        Assert.Equal(60f, fov.slider.value);
        Assert.Equal("60", fov.text.text);

        fov.slider.value = 90f;
        Assert.Equal("90", fov.text.text);
        Assert.Equal(90f, level.camera.fieldOfView);
        Assert.Equal(90f, level.itemCamera.fieldOfView);
    }

    [Fact]
    public void TurnTowardTargetTurnsOnlyAboutItsVerticalAxis()
    {
        TurnTowardTarget turner = Host.Add<TurnTowardTarget>("Turner", null);
        turner.target = Host.Add<Transform>("Target", null);
        // The turner sits at the origin and the target at (3, 5, 3). Only the horizontal part (3,
        // 0, 3) counts, and normalized it gives about (0.7071, 0, 0.7071), checked to three
        // decimals. The height of 5 is ignored.
        turner.target.position = new Vector3(3f, 5f, 3f);
        GameLoop.Step();
        Vector3 forward = turner.transform.forward;
        Assert.Equal(0.7071f, forward.x, 3);
        Assert.Equal(0f, forward.y, 3);
        Assert.Equal(0.7071f, forward.z, 3);
    }

    [Fact]
    public void TheOldStartMenuFadesMovesThePlayerToTheGameAndFadesBack()
    {
        // The loop is reset with the scene name so that the reload requested on Escape can be
        // checked by name.
        GameLoop.Reset(dataPath, "Start menu");
        MenuManger_1 menu = Host.Add<Image>("Black", null).gameObject.AddComponent<MenuManger_1>();
        menu.blackSprite = menu.GetComponent<Image>();
        // The black overlay starts disabled, and after the first frame its alpha is expected to be
        // 0.
        menu.blackSprite.enabled = false;
        menu.o = Make("Menu");
        menu.player = Make("Player");
        menu.gamePoint = Make("Game point");
        menu.gamePoint.transform.position = new Vector3(10f, 0f, 5f);
        menu.gamePoint.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        menu.cameraPosition = Make("Camera position");
        menu.cameraPosition.transform.position = new Vector3(10f, 2f, 3f);
        menu.cameraController = Host.Add<CameraController>("Camera", null);
        menu.cameraController.enabled = false;
        Button start = Host.Add<Button>("Start", menu.o.transform);
        start.onClick.AddListener(menu.StartGame);
        GameLoop.Step();
        Assert.Equal(0f, menu.blackSprite.color.a);

        // At 0.3 s the overlay is shown while the menu is still up. By 0.5 s the menu is hidden
        // and the player has taken the game point's position and 90 degree yaw. The camera
        // controller is then at the camera position and enabled, and the cursor is hidden and
        // locked. The overlay stays on for another 0.5 s before it turns off.
        start.onClick.Invoke();
        GameLoop.Run(0.3f);
        Assert.True(menu.blackSprite.enabled);
        Assert.True(menu.o.activeSelf);
        GameLoop.Run(0.2f);
        Assert.False(menu.o.activeSelf);
        Assert.Equal(new Vector3(10f, 0f, 5f), menu.player.transform.position);
        Assert.Equal(90f, menu.player.transform.eulerAngles.y, 3);
        Assert.Equal(new Vector3(10f, 2f, 3f), menu.cameraController.transform.position);
        Assert.True(menu.cameraController.enabled);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(menu.blackSprite.enabled);
        GameLoop.Run(0.5f);
        Assert.False(menu.blackSprite.enabled);

        // Escape must request the start menu scene, and ExitGame must request that the application
        // quit.
        GameLoop.Tap(KeyCode.Escape);
        Assert.Equal(new[] { "Start menu" }, SceneManager.Requests);
        menu.ExitGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void TheValueHelpersSumDistancesWriteUtf8ClampCoefficientsAndListDependencies()
    {
        // CheapDistanceTo adds the absolute axis differences: |3| + |-4| + |0| = 7, where the
        // straight-line distance would be 5.
        Assert.Equal(7f, new Vector3(0f, 0f, 0f).CheapDistanceTo(new Vector3(3f, -4f, 0f)));

        // A plain StringWriter reports utf-16 in the XML declaration, and this writer must make it
        // read utf-8.
        var writer = new StringWriterUtf8();
        new XmlSerializer(typeof(PublicSettingsFile)).Serialize(writer, new PublicSettingsFile());
        Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", writer.ToString());

        // Negative inputs are clamped to 0 and positives pass unchanged, including values above 1.
        // So -2 becomes 0, (-1, 2, -3, 4) becomes (0, 2, 0, 4), and the color's 2 stays 2.
        var table = new CoefficientTable(-2f, new Vector4(-1f, 2f, -3f, 4f), new Color(-0.5f, 0.2f, 2f, -1f));
        Assert.Equal(0f, table.floatValue);
        Assert.Equal(new Vector4(0f, 2f, 0f, 4f), table.vectorValue);
        Assert.Equal(new Color(0f, 0.2f, 2f, 0f), table.colorValue);

        // The map is keyed by a component type and lists the script types that rely on it.
        Assert.Contains(typeof(Beautify), Dependencies.dependencies[typeof(Camera)]);
        Assert.Contains(typeof(MusicBox), Dependencies.dependencies[typeof(AudioSource)]);
        Assert.Contains(typeof(SmartFPController.FirstPersonController), Dependencies.dependencies[typeof(CharacterController)]);
    }

    [Fact]
    public void TheObjectHelpersRemoveComponentsFindTheMatchingTransformAndPlaceTheTarget()
    {
        AudioSource sound = Host.Add<AudioSource>("Sound", null);
        // The second call on a component that is already gone must not throw.
        sound.SafeDestroyComponent();
        Assert.Null(sound.gameObject.GetComponent<AudioSource>());
        sound.SafeDestroyComponent();

        Transform root = Host.Add<Transform>("Root", null);
        Transform bone = Host.Add<Transform>("Hand", Host.Add<Transform>("Arm", root));
        // The copy is made before Extra is added, so Hand has the copy's Arm/Hand as its
        // counterpart while Extra has none and maps to null.
        Transform copy = Object.Instantiate(root);
        Transform extra = Host.Add<Transform>("Extra", bone);
        Assert.Same(copy.Find("Arm/Hand"), SKSGeneralUtils.FindAnalogousTransform(bone, root, copy));
        // With the extra true argument, the root itself maps to the copy.
        Assert.Same(copy, SKSGeneralUtils.FindAnalogousTransform(root, root, copy, true));
        Assert.Null(SKSGeneralUtils.FindAnalogousTransform(extra, root, copy));

        UMAData character = Host.Add<UMAData>("UMA character", null);
        character.animator = Host.Add<Animator>("Avatar", character.transform);
        character.animator.gameObject.AddComponent<AudioSource>();
        Light light = character.animator.gameObject.AddComponent<Light>();
        UMARemoveComponents remover = character.gameObject.AddComponent<UMARemoveComponents>();
        // The unknown "Missing" names must not stop the listed components from being removed or
        // disabled on the avatar.
        remover.removeComponentNames = new[] { "AudioSource", "Missing" };
        remover.disableComponentNames = new[] { "Light", "Missing" };
        remover.OnCharacterUpdate(character);
        // A frame passes before the check because Unity destroys components only at the end of a
        // frame.
        GameLoop.Step();
        Assert.Null(character.animator.GetComponent<AudioSource>());
        Assert.False(light.enabled);

        Camera camera = Host.Add<Camera>("Main Camera", null);
        camera.tag = "MainCamera";
        // The camera is 10 units up looking straight down, so a ray from the screen centre hits
        // the floor's top face at y = 0. That face is the box centre -0.5 plus half its height of
        // 1. The test expects the target to end 1.5 above that point.
        camera.transform.position = new Vector3(0f, 10f, 0f);
        camera.transform.eulerAngles = new Vector3(90f, 0f, 0f);
        BoxCollider floor = Host.Add<BoxCollider>("Floor", null);
        floor.size = new Vector3(20f, 1f, 20f);
        floor.transform.position = new Vector3(0f, -0.5f, 0f);
        PlaceTargetWithMouse placer = Host.Add<PlaceTargetWithMouse>("Target", null);
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        GameLoop.PressMouse(0);
        GameLoop.Step();
        GameLoop.ReleaseMouse(0);
        Vector3 placed = placer.transform.position;
        Assert.Equal(0f, placed.x, 3);
        Assert.Equal(1.5f, placed.y, 3);
        Assert.Equal(0f, placed.z, 3);
    }
}

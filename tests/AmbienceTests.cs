/*
 * Scenario tests for the level's ambience scripts. Each test gets a new LevelScene, because xUnit
 * makes a new instance per test. The test builds the objects a script needs, fills their fields
 * while they are inactive, and activates them last. It then drives the game loop with timed runs,
 * single steps, walks, keys, mouse and axes. At set moments it asserts audio, light, render, UI
 * and player state. Two tests call GameLoop.Reset and build a second scene to check behaviour from
 * that scene's start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AmbienceTests : GameTest
{
    readonly LevelScene level;
    /// <summary>
    /// The music object's AudioSource, fetched once. After a GameLoop.Reset it still belongs to the
    /// first scene, so the parts after a reset read the new scene's objects instead.
    /// </summary>
    readonly AudioSource music;

    public AmbienceTests()
    {
        level = new LevelScene();
        music = level.music.GetComponent<AudioSource>();
        // Lets 2.5 s pass before any test acts. The first test expects the world music to be
        // playing at 0.4 by then, and the hole test repeats this wait after its reset.
        GameLoop.Run(2.5f);
    }

    static GameObject Hidden(string name)
    {
        // Deactivated at once, so components added afterwards get no Awake, OnEnable or Start
        // until the test has set their fields and calls SetActive(true).
        GameObject go = Host.Add<Transform>(name, null).gameObject;
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Asserts compare a clip the game assigned with a second Load of the same path. They hold as
    /// long as Load returns the same asset for one path.
    /// </summary>
    static AudioClip Clip(string name) { return Resources.Load<AudioClip>("Audio/" + name); }

    static MusicController MusicZone(float z, MusicController.State state, AudioClip clip = null)
    {
        MusicController zone = Zone<MusicController>("Music zone " + state, z);
        // The box is read from MusicBox._instance when the zone is made. A zone made before a
        // scene's box exists must have musicBox set by hand, as the reset part of the first test
        // does.
        zone.musicBox = MusicBox._instance;
        zone.state = state;
        zone.myAudio = clip;
        zone.destroy = true;
        zone.gameObject.SetActive(true);
        return zone;
    }

    static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
    {
        // The distance must be strictly below within (0.01 by default), and the message prints
        // both vectors to three decimals.
        Assert.True(Vector3.Distance(expected, actual) < within, string.Format("{0:F3} {1:F3} {2:F3} expected, {3:F3} {4:F3} {5:F3} found", expected.x, expected.y, expected.z, actual.x, actual.y, actual.z));
    }

    /// <summary>A source of the scene with its clip, playing from its start if playing; asleep unless awake.</summary>
    static AudioSource Source(string name, float volume = 1f, bool playing = false, bool awake = true)
    {
        AudioSource source = Hidden(name).AddComponent<AudioSource>();
        source.clip = Clip(name);
        source.volume = volume;
        source.loop = true;
        // playing only sets playOnAwake, so the source starts when its object wakes. With awake
        // false, that waits for the test's own SetActive(true).
        source.playOnAwake = playing;
        source.gameObject.SetActive(awake);
        return source;
    }

    /// <summary>A lamp: its light with the lit mesh (child 0) and the dark mesh (child 1), asleep.</summary>
    static Light Lamp(string name, Vector3 position)
    {
        Light light = Host.Add<Light>(name, null);
        // Deactivated before the children are added, so GetChild(0) and GetChild(1) are the two
        // Host.Add calls below, in that order.
        light.gameObject.SetActive(false);
        light.transform.position = position;
        Host.Add<Transform>("Lit mesh", light.transform);
        Host.Add<Transform>("Dark mesh", light.transform);
        return light;
    }

    [Fact]
    public void TheMusicBoxFadesItsWorldMusicInAndMusicZonesTurnItDownUpOverAndToTheOtherWorld()
    {
        Assert.Equal(Clip("Normal world"), music.clip);
        Assert.True(music.isPlaying && music.loop);
        // A precision of 1 rounds both sides to one decimal: 0.38 passes as 0.4, while 0.34 does
        // not.
        Assert.Equal(0.4f, music.volume, 1);
        // Zones sit at z 2, 5, 8 and 11, and two sit at 14, where the normal-world zone waits 0.5
        // s (timeToActive). Each Walk below is expected to bring the player into the next zone.
        MusicZone(2f, MusicController.State.offMusic);
        MusicZone(5f, MusicController.State.onMusic, Clip("Cellar"));
        MusicZone(8f, MusicController.State.onMusicWithTurnOff, Clip("Chase"));
        MusicZone(11f, MusicController.State.darkWorldMusic);
        MusicZone(14f, MusicController.State.onlyClipNormalChange, Clip("Garden"));
        MusicZone(14f, MusicController.State.normalWorldMusic).timeToActive = 0.5f;

        Walk(0.5f);
        GameLoop.Run(3.5f);
        // offMusic: muted 3.5 s after entry.
        Assert.True(level.music.IsMute());
        Walk(0.7f);
        // onMusic swaps the clip on entry and is back at 0.4 within 3.5 s.
        Assert.Equal(Clip("Cellar"), music.clip);
        GameLoop.Run(3.5f);
        Assert.Equal(0.4f, music.volume, 1);
        Walk(0.7f);
        GameLoop.Run(1f);
        Assert.Equal(Clip("Cellar"), music.clip);
        // onMusicWithTurnOff first turns the Cellar clip down (below 0.3 after 1 s). At 5.5 s (1 +
        // 4.5) it is playing Chase at full volume.
        Assert.True(music.volume < 0.3f);
        GameLoop.Run(4.5f);
        Assert.Equal(Clip("Chase"), music.clip);
        Assert.Equal(1f, music.volume, 1);
        Walk(0.7f);
        // darkWorldMusic changes the clip on entry, and the volume is back at 1 within 7 s.
        Assert.Equal(Clip("Dark world"), music.clip);
        GameLoop.Run(7f);
        Assert.Equal(1f, music.volume, 1);
        Walk(0.7f);
        GameLoop.Run(0.6f);
        // 0.6 s after entry both zones at 14 have acted, and the Garden clip is kept. 7 s later
        // the volume is 0.4 and the box reports the normal world.
        Assert.Equal(Clip("Garden"), music.clip);
        GameLoop.Run(7f);
        Assert.Equal(0.4f, music.volume, 1);
        Assert.True(level.music.isNormalWorld);
        // Every zone destroyed itself after acting, since MusicZone sets destroy.
        Assert.Empty(Object.FindObjectsOfType<MusicController>());

        // Back to the normal world while the way to the dark one still fades.
        MusicZone(17f, MusicController.State.darkWorldMusic);
        MusicZone(20f, MusicController.State.normalWorldMusic);
        // One walk crosses both zones, at 17 and 20. After 7 s the box must have settled on the
        // Garden clip at 0.4.
        Walk(1.4f);
        GameLoop.Run(7f);
        Assert.Equal(Clip("Garden"), music.clip);
        Assert.Equal(0.4f, music.volume, 1);

        // A zone that acts at the scene's start, before the music box's own Start.
        GameLoop.Reset(dataPath);
        // Built after the reset and before the new scene, with atStart set, so it acts as that
        // scene starts.
        MusicController cellar = MusicZone(-20f, MusicController.State.onMusic, Clip("Cellar"));
        cellar.atStart = true;
        var next = new LevelScene();
        // MusicBox._instance cannot be the new scene's box when the zone is made, so the field is
        // pointed at it here.
        cellar.musicBox = next.music;
        GameLoop.Run(4f);
        Assert.Equal(Clip("Cellar"), next.music.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void TheStormZoneFadesItsMusicInThundersAndFadesOut()
    {
        Demo_MusicController storm = Zone<Demo_MusicController>("Storm zone");
        // Rain starts silent and is the source whose volume the asserts follow. Wind keeps volume
        // 1, and thunder is made non-looping.
        storm.audioSource = Source("Rain", 0f);
        storm.audioSource2 = Source("Wind");
        storm.thunderstormAudioSource = Source("Thunder");
        storm.thunderstormAudioSource.loop = false;
        storm.maxVolumeTarget = 0.8f;
        storm.turnDown = true;
        storm.gameObject.SetActive(true);

        Walk(0.3f);
        Assert.True(storm.audioSource.isPlaying && storm.audioSource2.isPlaying);
        GameLoop.Run(3.2f);
        // 3.2 s after entry the rain has reached maxVolumeTarget 0.8 and the thunder has not
        // started. It must start within the next second.
        Assert.Equal(0.8f, storm.audioSource.volume, 2);
        Assert.False(storm.thunderstormAudioSource.isPlaying);
        GameLoop.Run(1f);
        Assert.True(storm.thunderstormAudioSource.isPlaying);
        GameLoop.Run(12.5f);
        // With turnDown set, the rain is back at 0 by 16.7 s after the walk (3.2 + 1 + 12.5).
        Assert.Equal(0f, storm.audioSource.volume, 2);
    }

    [Fact]
    public void AudioSourcesFadeToTheirVolumeStartAfterTheirDelayOrOnTheMusicBoxAndAZoneSilencesThem()
    {
        AudioSource hum = Source("Hum", 1f, true, false);
        AudioSourceController fade = hum.gameObject.AddComponent<AudioSourceController>();
        fade.audioSource = hum;
        fade.targetVolume = 0.2f;
        // Hum starts playing at volume 1, and atStart makes the controller fade it to 0.2 without
        // any trigger.
        fade.atStart = true;
        hum.gameObject.SetActive(true);
        AudioSource voice = Source("Voice", 1f, true, false);
        // The source is disabled and the delayer keeps its default delay. The asserts bound that
        // delay: still silent at 1 s, enabled and playing at 1.1 s.
        voice.enabled = false;
        voice.gameObject.AddComponent<AudioSourceDelayer>();
        voice.gameObject.SetActive(true);
        AudioSource song = Source("Song", 1f, false, false);
        AudioSourceDelayer toMusic = song.gameObject.AddComponent<AudioSourceDelayer>();
        toMusic.toMusicBox = true;
        // After its 2 s delay the clip goes to the music box instead. At 2.1 s the box plays Song
        // at volume 1, not looped.
        toMusic.delay = 2f;
        song.gameObject.SetActive(true);
        TurnOffAudioSources silence = Zone<TurnOffAudioSources>("Silence zone");
        // Both sources are awake and already playing; entering the zone must bring each below 0.01
        // within 3.2 s.
        silence.audioSources = new List<AudioSource> { Source("Drips", 1f, true), Source("Wind", 0.5f, true) };
        silence.gameObject.SetActive(true);

        GameLoop.Run(1f);
        Assert.Equal(0.2f, hum.volume, 1);
        Assert.False(voice.isPlaying);
        GameLoop.Run(0.1f);
        Assert.True(voice.enabled && voice.isPlaying);
        GameLoop.Run(1f);
        Assert.Equal(Clip("Song"), music.clip);
        Assert.Equal(1f, music.volume);
        Assert.False(music.loop);

        Walk(0.3f);
        GameLoop.Run(3.2f);
        Assert.All(silence.audioSources, source => Assert.True(source.volume < 0.01f));
        // Unity's == null is true for a destroyed object, so this checks the zone destroyed
        // itself.
        Assert.True(silence == null);
    }

    [Fact]
    public void TheLampZoneEasesTheSkyAmbientAndTheDawnEasesTheAmbientAndRaisesTheSun()
    {
        AmbientTriggerController lamp = Zone<AmbientTriggerController>("Lamp zone");
        lamp.targetAmbient = new Color(1f, 0.5f, 0f);
        lamp.gameObject.SetActive(true);
        Walk(0.3f);
        GameLoop.Run(2.6f);
        // The comparer checks only r and g, each within 0.05.
        Assert.Equal(new Color(1f, 0.5f, 0f), RenderSettings.ambientSkyColor, (a, b) => Mathf.Abs(a.r - b.r) < 0.05f && Mathf.Abs(a.g - b.g) < 0.05f);
        Assert.True(lamp == null);

        GameObject sky = Host.Add<MeshRenderer>("Sky", null).gameObject;
        sky.SetActive(false);
        DirectionalLightController dawn = sky.AddComponent<DirectionalLightController>();
        dawn.myRenderer = sky.GetComponent<MeshRenderer>();
        dawn.myRenderer.materials = new[] { Resources.Load<Material>("Materials/Sky") };
        dawn.mainLight = Host.Add<Light>("Sun", null);
        dawn.mainLight.intensity = 0.5f;
        dawn.matColorTarget = Color.black;
        dawn.matColorStart = Color.white;
        dawn.startColor = Color.black;
        dawn.targetColor = Color.white;
        sky.SetActive(true);
        // After 10 s both the ambient red and the sky material's red lie between 0.3 and 0.5,
        // partway between start and target. The sun still keeps 0.5.
        GameLoop.Run(10f);
        Assert.InRange(RenderSettings.ambientLight.r, 0.3f, 0.5f);
        Assert.InRange(dawn.myRenderer.materials[0].color.r, 0.3f, 0.5f);
        Assert.Equal(0.5f, dawn.mainLight.intensity);
        GameLoop.Run(14.2f);
        // At 24.2 s the sun has been raised to exactly 1.52.
        Assert.Equal(1.52f, dawn.mainLight.intensity);
    }

    [Fact]
    public void TheBloomEventClearsMadnessFlaresUpTogglesItsObjectsAndFadesBack()
    {
        // Madness at 4 points, which the event must clear.
        level.madness.AddMadnessPoints(4);
        GameObject flare = Host.Add<ParticleSystem>("Flare", null).gameObject;
        flare.SetActive(false);
        BloomEvent bloom = flare.AddComponent<BloomEvent>();
        bloom.particle = flare.GetComponent<ParticleSystem>();
        bloom.particle.startColor = new Color(1f, 1f, 1f, 0.2f);
        bloom.bloom = level.camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
        bloom.bloom.enabled = false;
        bloom.activatedObject = Hidden("Altar");
        bloom.disactivatedObject = Host.Add<Transform>("Statue", null).gameObject;
        flare.SetActive(true);
        GameLoop.Step();
        // The particle's start alpha goes from 0.2 to 1 on the first step.
        Assert.Equal(1f, bloom.particle.main.startColor.color.a);

        // By 8 s the bloom is enabled and madness is cleared to 0.
        GameLoop.Run(8f);
        Assert.True(bloom.bloom.enabled);
        Assert.Equal(0, level.madness.madnessPoints);
        GameLoop.Run(3.5f);
        // By 11.5 s the intensity has peaked at 12 and both objects have been toggled.
        Assert.Equal(12f, bloom.bloom.bloomIntensity, 0);
        Assert.True(bloom.activatedObject.activeSelf);
        Assert.False(bloom.disactivatedObject.activeSelf);
        GameLoop.Run(3.6f);
        // By 15.1 s the intensity is back near 0, and the bloom component stays enabled.
        Assert.Equal(0f, bloom.bloom.bloomIntensity, 1);
        Assert.True(bloom.bloom.enabled);
    }

    [Fact]
    public void TheGardenViewFadesInPlaysThenFadesOutAndGoesOnToTheFlat()
    {
        // The saved level is set first, so the final check sees the level the view itself saves.
        new PlayerPrefsSettings().DeleteSavingAndStayLevel("3_Ogrod");
        GameObject view = Hidden("Garden view");
        GardenViewController garden = view.AddComponent<GardenViewController>();
        garden.group = Host.Add<CanvasGroup>("Fade", level.canvas);
        garden.fire = Hidden("Fire");
        // The view's source starts disabled and must be enabled once the fade-in ends, 1.1 s in.
        view.AddComponent<AudioSource>().enabled = false;
        view.SetActive(true);
        GameLoop.Step();
        Assert.True(garden.group.alpha > 0.95f);

        GameLoop.Run(1.1f);
        Assert.Equal(0f, garden.group.alpha, 3);
        Assert.True(view.GetComponent<AudioSource>().enabled);
        GameLoop.Run(4.5f);
        Assert.True(garden.group.alpha > 0.4f);
        // At 5.6 s the screen is fading out and no scene has been requested. By 6.2 s exactly one
        // request, for the loading screen, has been made.
        Assert.Empty(SceneManager.Requests);
        GameLoop.Run(0.6f);
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
        Assert.Equal("2_Mieszkanie2", new PlayerPrefsSettings().GetSavedLevel());
    }

    [Fact]
    public void LampsFlickerWithTheirMeshesPulseBetweenTheirIntensitiesAndDriftAwayFromTheirPlace()
    {
        Light flicker = Lamp("Flickering lamp", new Vector3(0f, 3f, 5f));
        flicker.gameObject.AddComponent<LightController>().switching = true;
        Light pulse = Lamp("Pulsing lamp", new Vector3(2f, 3f, 5f));
        LightController pulsing = pulse.gameObject.AddComponent<LightController>();
        pulsing.intensityPulsing = true;
        pulsing.minIntensity = 0.5f;
        pulsing.maxIntesity = 1.5f;
        Light drift = Lamp("Swinging lamp", new Vector3(4f, 3f, 5f));
        LightController moving = drift.gameObject.AddComponent<LightController>();
        moving.moving = true;
        moving.maxShift = 0.5f;
        foreach (Light light in new[] { flicker, pulse, drift }) light.gameObject.SetActive(true);

        int switches = 0;
        var intensities = new List<float>();
        // 200 single steps, with the lamps checked after each one.
        for (int i = 0; i < 200; i++)
        {
            bool on = flicker.enabled;
            GameLoop.Step();
            if (flicker.enabled != on) switches++;
            // Child 0 must be active exactly when the light is off, and child 1 exactly when it is
            // on.
            Assert.Equal(!flicker.enabled, flicker.transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal(flicker.enabled, flicker.transform.GetChild(1).gameObject.activeSelf);
            intensities.Add(pulse.intensity);
            Vector3 shift = drift.transform.position - new Vector3(4f, 3f, 5f);
            // Each axis of the drift stays within 0 to maxShift (0.5), never below the lamp's
            // starting place.
            Assert.True(shift.x >= 0f && shift.x <= 0.5f && shift.y >= 0f && shift.y <= 0.5f && shift.z >= 0f && shift.z <= 0.5f);
        }
        // Between 4 and 80 switches in 200 steps.
        Assert.InRange(switches, 4, 80);
        // Only the second hundred samples are range-checked, and the whole run must vary by more
        // than 0.2.
        Assert.All(intensities.GetRange(100, 100), x => Assert.InRange(x, 0.5f, 1.5f));
        Assert.True(intensities.Max() - intensities.Min() > 0.2f);
        Assert.NotEqual(new Vector3(4f, 3f, 5f), drift.transform.position);
    }

    [Fact]
    public void LampsLightUpAfterThePlayerLingersThreeSecondsInTheirZoneAndGoOutAgainAfterFour()
    {
        LightOnTrigger zone = Zone<LightOnTrigger>("Lamp zone", 3f);
        zone.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 3f);
        foreach (float x in new[] { -1f, 1f })
        {
            Light lamp = Lamp("Lamp", new Vector3(x, 3f, 3f));
            lamp.enabled = false;
            // Each lamp's light and its controller start disabled.
            lamp.gameObject.AddComponent<LightController>().enabled = false;
            lamp.gameObject.SetActive(true);
            zone.activedLights.Add(lamp);
        }
        zone.gameObject.SetActive(true);

        Walk(0.4f);
        GameLoop.Run(2f);
        // Walking back with S for 0.5 s cuts the first stay short.
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(0.5f);
        GameLoop.Release(KeyCode.S);
        GameLoop.Run(1f);
        Walk(0.5f);
        GameLoop.Run(2.5f);
        // Still dark 2.5 s after re-entering, then lit 0.6 s later. The three seconds count from
        // the latest entry.
        Assert.False(zone.activedLights[0].enabled);
        GameLoop.Run(0.6f);
        Assert.All(zone.activedLights, lamp => Assert.True(lamp.enabled && lamp.GetComponent<LightController>().enabled));
        Assert.False(zone.activedLights[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(zone.activedLights[1].transform.GetChild(1).gameObject.activeSelf);
        // Switching is turned on just before the lamps go out. The 100 steps below check that the
        // disabled controller never turns lamp 0 back on.
        zone.activedLights[0].GetComponent<LightController>().switching = true;
        GameLoop.Run(4f);
        Assert.All(zone.activedLights, lamp => Assert.False(lamp.enabled || lamp.GetComponent<LightController>().enabled));
        Assert.True(zone.activedLights[1].transform.GetChild(0).gameObject.activeSelf);
        for (int i = 0; i < 100; i++)
        {
            GameLoop.Step();
            Assert.False(zone.activedLights[0].enabled);
        }
    }

    [Fact]
    public void ZonesFadeTheirLightsOutOrUpToTheirOwnIntensityAndThenRemoveThemselves()
    {
        SmoothLightController dark = Zone<SmoothLightController>("Fade out zone");
        Light candle = Lamp("Candle", new Vector3(0f, 1f, 4f));
        candle.gameObject.AddComponent<LightController>().intensityPulsing = true;
        candle.gameObject.SetActive(true);
        dark.lights.Add(candle);
        dark.gameObject.SetActive(true);
        SmoothLightController bright = Zone<SmoothLightController>("Fade in zone", 5f);
        bright.lightState = SmoothLightController.LightState.enable;
        Light hall = Lamp("Hall light", new Vector3(0f, 3f, 7f));
        hall.intensity = 2f;
        hall.gameObject.SetActive(true);
        bright.lights.Add(hall);
        bright.gameObject.SetActive(true);
        GameLoop.Step();
        // After one step the fade-in zone has set its light to 0, and it later fades it up to the
        // light's own intensity of 2.
        Assert.Equal(0f, hall.intensity);

        Walk(0.3f);
        GameLoop.Run(1.1f);
        // Within 1.1 s the fade-out zone has disabled the candle's pulsing controller, brought it
        // to 0 and destroyed itself.
        Assert.False(candle.GetComponent<LightController>().enabled);
        Assert.Equal(0f, candle.intensity, 2);
        Assert.True(dark == null);
        Walk(0.7f);
        GameLoop.Run(1.1f);
        Assert.Equal(2f, hall.intensity, 2);
        Assert.True(bright == null);
    }

    [Fact]
    public void TheBlackoutPutsOutLightsAmbientAndMusicAndAfterTenSecondsBringsThemBackWithItsPlot()
    {
        GameObject power = Hidden("Power");
        LightsTurnOffController lights = power.AddComponent<LightsTurnOffController>();
        power.AddComponent<AudioSource>();
        lights.turnOffClip = Clip("Power off");
        lights.turnOnClip = Clip("Power on");
        lights.ambientColor = Color.black;
        lights.allLights = new List<Light> { Host.Add<Light>("Ceiling light", null), Host.Add<Light>("Desk light", null) };
        Material neon = Resources.Load<Material>("Materials/Neon");
        neon.SetColor("_EmissionColor", Color.red);
        lights.emissionMaterials.Add(neon);
        lights.reflectionProbes.Add(Host.Add<ReflectionProbe>("Probe", null));
        power.SetActive(true);
        LightsTurnOffEvent blackout = Zone<LightsTurnOffEvent>("Blackout zone");
        Plot plot = blackout.gameObject.AddComponent<Plot>();
        plot.id = 1;
        blackout.gameObject.SetActive(true);
        // The lit ambient, which the blackout must restore.
        Color ambient = RenderSettings.ambientLight;

        Walk(0.3f);
        // On entry the ambient and neon emission go black, the probe drops to 0.5 and both lights
        // deactivate.
        Assert.Equal(Color.black, RenderSettings.ambientLight);
        Assert.Equal(Color.black, neon.GetColor("_EmissionColor"));
        Assert.Equal(0.5f, lights.reflectionProbes[0].intensity);
        Assert.All(lights.allLights, light => Assert.False(light.gameObject.activeSelf));
        // Only the power-off clip has played so far; the power-on clip is the second one-shot.
        Assert.Equal(new[] { Clip("Power off") }, power.GetComponent<AudioSource>().OneShots);
        GameLoop.Run(3.5f);
        Assert.True(level.music.IsMute());
        GameLoop.Run(6.5f);
        // 10 s after entry everything is restored and plot 1 is reached. The music is muted at 3.5
        // s and back at 0.4 by 17 s.
        Assert.Equal(ambient, RenderSettings.ambientLight);
        Assert.Equal(Color.red, neon.GetColor("_EmissionColor"));
        Assert.Equal(1f, lights.reflectionProbes[0].intensity);
        Assert.All(lights.allLights, light => Assert.True(light.gameObject.activeSelf));
        Assert.Equal(Clip("Power on"), power.GetComponent<AudioSource>().OneShots[1]);
        Assert.True(GameManager._instance.ReachedPlot(1));
        GameLoop.Run(7f);
        Assert.Equal(0.4f, music.volume, 1);

        // A second blackout before the first's restore still brings the lit ambient back.
        Zone<LightsTurnOffEvent>("Second blackout zone", 3.5f).gameObject.SetActive(true);
        Zone<LightsTurnOffEvent>("Third blackout zone", 5.5f).gameObject.SetActive(true);
        // One walk enters both new zones, 2 m apart. 11 s later the ambient must be the lit one
        // saved above.
        Walk(1.2f);
        GameLoop.Run(11f);
        Assert.Equal(ambient, RenderSettings.ambientLight);
    }

    [Fact]
    public void PropsDoTheirOneThingFromTheSceneStartOrTheirAnimationEvent()
    {
        GameObject props = Hidden("Props");
        var swap = props.AddComponent<ActiveTrigger_ReplaceMeshes>();
        swap.atStart = true;
        GameObject whole = Hidden("Whole vase"), broken = Host.Add<Transform>("Broken vase", null).gameObject;
        swap.activatedObject = new List<GameObject> { whole };
        swap.deactivatedObject = new List<GameObject> { broken };
        Animator fan = Host.Add<Animator>("Fan", props.transform);
        fan.gameObject.AddComponent<AnimationDelayer>().animationDelay = 0.5f;
        var displace = props.AddComponent<DisplacePlayer>();
        displace.playerTransform = level.player.transform;
        displace.displacmentPoint = Host.Add<Transform>("Start point", null);
        displace.displacmentPoint.position = new Vector3(3f, 0f, 3f);
        props.AddComponent<EnablePlayer>().inputManager = level.player.GetComponent<SmartFPController.SmartInputManager>();
        SkinnedMeshRenderer skin = Host.Add<SkinnedMeshRenderer>("Cultist skin", props.transform);
        skin.materials = new[] { Resources.Load<Material>("Materials/Skin"), Resources.Load<Material>("Materials/Robe") };
        skin.gameObject.AddComponent<ZWriter>();
        var character = Host.Add<MORPH3D.M3DCharacterManager>("Cultist", props.transform);
        character.gameObject.AddComponent<MorphLOD>().LOD = 0.5f;
        Animator rope = Host.Add<Animator>("Rope", props.transform);
        Unsetparent unset = rope.gameObject.AddComponent<Unsetparent>();
        unset.unsetParent = true;
        props.SetActive(true);

        // W is held from the first step to 1.5 s.
        GameLoop.Press(KeyCode.W);
        GameLoop.Step();
        Assert.True(whole.activeSelf && !broken.activeSelf);
        // The swap and the ZWriter each act on the first step and then remove themselves.
        Assert.Null(props.GetComponent<ActiveTrigger_ReplaceMeshes>());
        // The fan's animator is off at start and enabled by 0.6 s, after its 0.5 s delay.
        Assert.False(fan.enabled);
        Assert.All(skin.materials, m => Assert.Equal(1, m.GetInt("_ZWrite")));
        Assert.Null(skin.GetComponent<ZWriter>());
        GameLoop.Run(0.6f);
        Assert.True(fan.enabled);
        GameLoop.Run(0.3f);
        // Despite W held, the player is at the displacement point at 0.9 s. By 1.5 s they are past
        // z 4, so movement works again.
        Near(new Vector3(3f, 0f, 3f), level.player.transform.position);
        GameLoop.Run(0.6f);
        GameLoop.Release(KeyCode.W);
        Assert.True(level.player.transform.position.z > 4f);
        // The character LOD is still 1 at 1.5 s and 0.5 by 2.1 s.
        Assert.Equal(1f, character.currentLODLevel);
        GameLoop.Run(0.6f);
        Assert.Equal(0.5f, character.currentLODLevel);

        // Called directly: the rope loses its parent and its animator is disabled.
        unset.UnsetParent();
        Assert.Null(rope.transform.parent);
        Assert.False(rope.enabled);
    }

    [Fact]
    public void ZonesShortenTheRaysReachSwapObjectsAndRelocateThePlayerInTheDark()
    {
        ChangeRayDistance narrow = Zone<ChangeRayDistance>("Narrow passage");
        narrow.rayController = level.ray;
        narrow.gameObject.SetActive(true);
        var swap = Zone<ActiveTrigger_ReplaceMeshes>("Swap zone", 5f);
        GameObject whole = Hidden("Whole vase"), broken = Host.Add<Transform>("Broken vase", null).gameObject;
        swap.activatedObject = new List<GameObject> { whole };
        swap.deactivatedObject = new List<GameObject> { broken };
        swap.gameObject.SetActive(true);
        PlayerRelocator relocator = Zone<PlayerRelocator>("Relocator", 8f);
        relocator.relocationPoint = Host.Add<Transform>("Other room", null);
        relocator.relocationPoint.position = new Vector3(20f, 0f, 20f);
        relocator.relocationPoint.rotation = Quaternion.Euler(0f, 90f, 0f);
        relocator.gameObject.SetActive(true);
        GameLoop.Step();

        Walk(0.3f);
        // The ray reach is 2 inside the narrow passage and 4 once past it.
        Assert.Equal(2f, level.ray.maxRayDistance);
        Walk(0.5f);
        Assert.Equal(4f, level.ray.maxRayDistance);
        Walk(0.4f);
        // Without atStart, the swap acts when the player enters.
        Assert.True(whole.activeSelf && !broken.activeSelf);
        Walk(0.6f);
        GameLoop.Run(0.3f);
        // The screen is fully black 0.3 s after reaching the relocator. At 1 s the player is at
        // the point, facing yaw 90 from its rotation, and at 1.5 s the screen is clear.
        Assert.True(level.blackScreen.GetComponent<CanvasGroup>().alpha > 0.99f);
        GameLoop.Run(0.7f);
        Near(new Vector3(20f, 0f, 20f), level.player.transform.position, 0.1f);
        Assert.Equal(90f, level.camera.transform.eulerAngles.y, 0);
        GameLoop.Run(0.5f);
        Assert.Equal(0f, level.blackScreen.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void EggPlantsOpenAndMaddenThePlayerOnEntryAndEveryThreeSecondsInsideThenCalmDown()
    {
        EggPlant eggs = Zone<EggPlant>("Egg plants");
        eggs.addedMadnessPoints = 3;
        Animator animator = eggs.gameObject.AddComponent<Animator>();
        eggs.particle = Host.Add<ParticleSystem>("Spores", null);
        Transform stalk = Host.Add<Transform>("Plant", eggs.transform);
        Transform egg = Host.Add<Transform>("Egg", stalk);
        Transform shell = Host.Add<Transform>("Shell", egg);
        eggs.gameObject.SetActive(true);
        GameLoop.Run(3f);
        // Before any entry, 3 s of running have already moved the egg to local z 0.023 and the
        // shell to scale 1.7.
        Assert.Equal(0.023f, egg.localPosition.z, 3);
        Assert.Equal(1.7f, shell.localScale.x, 1);

        Walk(0.3f);
        // Entry at once adds 3 points, speeds the animator to 5 and raises the spores' alpha to
        // 0.8.
        Assert.Equal(3, level.madness.madnessPoints);
        Assert.Equal(5f, animator.speed);
        Assert.Equal(0.8f, eggs.particle.main.startColor.color.a);
        GameLoop.Run(3.1f);
        // Three more, less the point the madness itself wore off at three seconds.
        Assert.Equal(5, level.madness.madnessPoints);
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(0.6f);
        GameLoop.Release(KeyCode.S);
        // After backing out for 0.6 s, the speed is 1 again and the alpha is 0.1.
        Assert.Equal(1f, animator.speed);
        Assert.Equal(0.1f, eggs.particle.main.startColor.color.a);
    }

    [Fact]
    public void ClickingAnAnimatedObjectWithItsItemStartsItsAnimationAndUsesTheItemUp()
    {
        ItemsDB._instance.AddItem(3);
        BoxCollider box = Host.Add<BoxCollider>("Music box lid", null);
        box.gameObject.SetActive(false);
        box.transform.position = new Vector3(0f, 1.7f, 2f);
        AnimatedObject lid = box.gameObject.AddComponent<AnimatedObject>();
        lid.neededItemId = 3;
        lid.triggerName = "Open";
        lid.animator = Host.Add<Animator>("Lid", box.transform);
        lid.animator.gameObject.SetActive(false);
        box.gameObject.SetActive(true);
        GameLoop.Step();
        // The loup cursor after one step is the precondition for the click below.
        Assert.Equal(level.cursor.loup, level.cursor.cursorImg.sprite);

        GameLoop.PressMouse(0);
        GameLoop.Step();
        GameLoop.ReleaseMouse(0);
        Assert.True(lid.animator.gameObject.activeSelf && lid.animator.enabled);
        // One click sets the Open trigger once, takes item 3 and disables the lid's collider.
        Assert.Equal(new[] { "Open" }, lid.animator.Triggers);
        Assert.False(ItemsDB._instance.CheckOwnedItem(3));
        Assert.False(box.enabled);
    }

    [Fact]
    public void TheHandShowsOverANearPassageAndLookingAroundShowsWhatTheFigureHid()
    {
        ChangingWorld passage = Host.Add<SphereCollider>("Passage", null).gameObject.AddComponent<ChangingWorld>();
        passage.transform.position = new Vector3(1f, 1.7f, 2f);
        passage.player = level.player.gameObject;
        ObjectInCameraView view = Hidden("Behind you").AddComponent<ObjectInCameraView>();
        view.target = Host.Add<BoxCollider>("Figure", null);
        // The figure is at z -6, on the other side from the passage at z 2.
        view.target.transform.position = new Vector3(0f, 1.7f, -6f);
        view.activatedObject = Hidden("Figure gone");
        view.gameObject.SetActive(true);
        GameLoop.Run(0.5f);
        Assert.Equal(level.cursor.normal, level.cursor.cursorImg.sprite);

        // The mouse is aimed at the passage through the camera's screen projection.
        GameLoop.SetMousePosition(level.camera.WorldToScreenPoint(passage.transform.position));
        GameLoop.Step();
        Assert.Equal(level.cursor.handMove, level.cursor.cursorImg.sprite);
        GameLoop.SetMousePosition(Vector3.zero);
        GameLoop.Step();
        Assert.Equal(level.cursor.normal, level.cursor.cursorImg.sprite);
        // Before looking around, the object stays hidden.
        Assert.False(view.activatedObject.activeSelf);
        // Mouse X is held at 2.5 for 0.5 s, then released.
        GameLoop.SetAxis("Mouse X", 2.5f);
        GameLoop.Run(0.5f);
        GameLoop.SetAxis("Mouse X", 0f);
        Assert.True(view.activatedObject.activeSelf);
    }

    [Fact]
    public void AHoleWithoutTheMaskOnKillsThePlayerItsMonsterRisesAndOnlyTheFirstHoleActs()
    {
        GameObject holes = Hidden("Holes");
        holes.AddComponent<HolesController>();
        var hole = new List<HoleController>();
        for (int i = 0; i < 2; i++)
        {
            BoxCollider box = Host.Add<BoxCollider>("Hole " + i, holes.transform);
            box.isTrigger = true;
            box.size = new Vector3(2f, 2f, 2f);
            // Boxes of size 2 at x 0 and 1.2 span x -1 to 1 and 0.2 to 2.2. They overlap from 0.2
            // to 1, and only hole 0 may act.
            box.transform.position = new Vector3(i * 1.2f, 1f, 2.8f);
            HoleController h = box.gameObject.AddComponent<HoleController>();
            h.monster = Host.Add<Transform>("Monster", box.transform).gameObject;
            // The monster's world position is set after parenting, so both monsters stand at (2,
            // 0, 6).
            h.monster.transform.position = new Vector3(2f, 0f, 6f);
            h.monster.SetActive(false);
            h.lookAtTarget = h.monster.transform;
            h.playerTransform = level.player.transform;
            h.cameraTransform = level.camera.transform;
            hole.Add(h);
        }
        holes.SetActive(true);

        Walk(0.6f);
        Assert.Equal(GameManager.PlayerState.death, GameManager._instance.playerState);
        GameLoop.Run(0.5f);
        Assert.True(hole[0].monster.activeSelf);
        Assert.False(hole[1].monster.activeSelf);
        // Once hole 0 has acted, hole 1 has destroyed itself.
        Assert.True(hole[1] == null);
        // Movement, running and the pause panel are all locked.
        Assert.False(level.fpc.enabled || level.fpc.canRun || level.pause.canOpenPausePanel);
        Vector3 toPlayer = level.player.transform.position - hole[0].monster.transform.position;
        // The monster faces the player on the horizontal plane, and the camera is turned toward
        // the monster within 0.05.
        Assert.True(Vector3.Dot(hole[0].monster.transform.forward, new Vector3(toPlayer.x, 0f, toPlayer.z).normalized) > 0.99f);
        Near((hole[0].monster.transform.position - level.camera.transform.position).normalized, level.camera.transform.forward, 0.05f);
        GameLoop.Run(1.6f);
        // 2.1 s after entry the screen is fully black and the player is dead.
        Assert.Equal(1f, level.blackScreen.GetComponent<CanvasGroup>().alpha);
        Assert.True(level.player.isDead);

        // A hole without a monster kills the player as well.
        GameLoop.Reset(dataPath);
        LevelScene again = new LevelScene();
        // The same 2.5 s start wait as the constructor, for the new scene.
        GameLoop.Run(2.5f);
        holes = Hidden("Holes");
        holes.AddComponent<HolesController>();
        BoxCollider pit = Host.Add<BoxCollider>("Hole", holes.transform);
        pit.isTrigger = true;
        pit.size = new Vector3(2f, 2f, 2f);
        pit.transform.position = new Vector3(0f, 1f, 2.8f);
        HoleController alone = pit.gameObject.AddComponent<HoleController>();
        // No monster is set, and the hole looks at its own transform.
        alone.lookAtTarget = pit.transform;
        alone.playerTransform = again.player.transform;
        alone.cameraTransform = again.camera.transform;
        holes.SetActive(true);
        Walk(0.6f);
        GameLoop.Run(2.1f);
        Assert.True(again.player.isDead);
    }
}

/*
 * Drives the level's look ray at one object at a time, each placed straight ahead of the camera.
 * InFront builds the object inactive, the test fills in its fields and activates it, and one step
 * later the cursor sprite shows what a click will do. The first test runs a door, a ray plot, a
 * console and an item through this in turn. The second shows that an object beyond maxRayDistance,
 * or any object while the ray is disabled, leaves the normal cursor and takes nothing.
 */
using UnityEngine;
using Xunit;

public class RayTests : GameTest
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test starts from its own
    /// LevelScene.
    /// </summary>
    readonly LevelScene level;

    public RayTests() { level = new LevelScene(); }

    /// <summary>An object of the level in front of the player's eyes, woken as the scene does.</summary>
    T InFront<T>(string name, float distance, string tag = "Untagged") where T : Component
    {
        var go = new GameObject(name);
        // Components added to an inactive object get their Awake and OnEnable only on activation,
        // so the caller can set fields such as door.handle first.
        go.SetActive(false);
        go.tag = tag;
        go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.2f);
        // The box is centred distance metres along the camera's forward axis; a distance of 2 puts
        // it 2 m ahead of the eyes.
        go.transform.position = level.camera.transform.position + level.camera.transform.forward * distance;
        T component = go.AddComponent<T>();
        return component;
    }

    /// <summary>
    /// The sprite currently set on the cursor image, compared by reference against the cursor
    /// controller's sprite fields.
    /// </summary>
    Sprite CursorShown { get { return level.cursor.cursorImg.sprite; } }

    [Fact]
    public void TheRayShowsTheCursorOfWhatItLooksAtAndUsesItOnAClick()
    {
        // Half a second lets the level finish starting before the first object is placed.
        GameLoop.Run(0.5f);

        Door door = InFront<Door>("Door", 2f, "Door");
        // Only this source gets a clip, and it is the one checked as playing right after the
        // click.
        AudioSource handleDown = new GameObject("Handle down sound").AddComponent<AudioSource>();
        handleDown.clip = Resources.Load<AudioClip>("Audio/Handle down");
        handleDown.transform.SetParent(door.transform, false);
        new GameObject("Handle up sound").AddComponent<AudioSource>().transform.SetParent(door.transform, false);
        door.handle = new GameObject("Handle");
        door.handle.transform.SetParent(door.transform, false);
        door.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        door.gameObject.SetActive(true);
        // One step is enough for the ray to hit the new collider and choose the cursor.
        GameLoop.Step();
        Assert.Same(level.cursor.handMove, CursorShown);
        Click();
        Assert.True(handleDown.isPlaying);
        GameLoop.Run(0.5f);
        // The handle's x angle has moved off zero within half a second of the click.
        Assert.NotEqual(0f, door.handle.transform.localEulerAngles.x);
        Assert.False(level.ray.dragging);
        // Each object is switched off before the next one goes to the same 2 m point, so only one
        // collider is ever in the ray's path.
        door.gameObject.SetActive(false);

        Plot plot = InFront<Plot>("Plot", 2f);
        plot.type = Plot.Type.ray;
        plot.id = 2;
        plot.target = door.transform;
        plot.gameObject.SetActive(true);
        GameLoop.Step();
        Assert.Same(level.cursor.loup, CursorShown);
        Click();
        // The click both hides the plot object and records its id 2 in gameManager.plots.
        Assert.False(plot.gameObject.activeSelf);
        Assert.Contains(2, level.gameManager.plots);
        GameLoop.Run(5f);

        ConsoleController console = InFront<ConsoleController>("Console", 2f, "Console");
        // The key child holds the collider that the console switches with its tag.
        Object.DestroyImmediate(console.GetComponent<BoxCollider>());
        var key = new GameObject("Key");
        key.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.2f);
        key.transform.SetParent(console.transform, false);
        console.enableAtStart = true;
        console.gameObject.SetActive(true);
        GameLoop.Step();
        Assert.Same(level.cursor.handMove, CursorShown);
        // The key child's rotation before the click; after 1.5 s it must differ.
        Quaternion before = console.transform.GetChild(0).localRotation;
        Click();
        GameLoop.Run(1.5f);
        Assert.NotEqual(before, console.transform.GetChild(0).localRotation);
        console.gameObject.SetActive(false);

        Item item = InFront<Item>("Key", 2f);
        item.id = 3;
        item.gameObject.SetActive(true);
        GameLoop.Step();
        Assert.Same(level.cursor.handTake, CursorShown);
        Click();
        Assert.Same(item.gameObject, level.items.currentItem);
    }

    [Fact]
    public void NothingIsUsedBeyondTheRaysReachOrWithTheRaySwitchedOff()
    {
        GameLoop.Run(0.5f);
        // One metre past the ray's reach, so the box exists but cannot be hit.
        Item far = InFront<Item>("Far key", level.ray.maxRayDistance + 1f);
        far.gameObject.SetActive(true);
        GameLoop.Step();
        Assert.Same(level.cursor.normal, CursorShown);
        Click();
        Assert.Null(level.items.currentItem);

        // Moved back to the 2 m point that worked in the first test, so only the disabled ray
        // explains the unchanged cursor and the empty currentItem.
        far.transform.position = level.camera.transform.position + level.camera.transform.forward * 2f;
        level.ray.enabled = false;
        GameLoop.Step();
        Click();
        Assert.Same(level.cursor.normal, CursorShown);
        Assert.Null(level.items.currentItem);
    }
}

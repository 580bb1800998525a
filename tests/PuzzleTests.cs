/*
 * Drives the game's puzzle scripts through simulated frames and input, one xunit fact per puzzle,
 * and checks the state each leaves behind. Static helpers build each puzzle's objects with tagged
 * box colliders, usually under a room root that stays inactive until wiring is finished. The
 * player acts only through `GameLoop`: mouse position, taps, held keys and elapsed time. Each fact
 * then asserts on the puzzle's fields, audio, animator triggers and the `LevelScene` managers.
 * Helpers such as `WorldItem` and `TakeItem`, or `StairsPuzzle`, `GoToFloor` and `LeaveFloor`, are
 * built to be called in that order within one test.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact builds its scene from nothing, so no object is shared between facts except the statics
/// the puzzles themselves touch, such as `MainObjectivesManager.currentMainObjectiveId`.
/// </summary>
public class PuzzleTests : GameTest
{
    /// <summary>A part of a puzzle: an object with a box collider, placed and tagged as the scene holds it.</summary>
    static T Part<T>(string name, Vector3 position, string tag = "ItemPart", Transform parent = null) where T : Component
    {
        // The tag comes after creation, so each caller's tag replaces whatever `Host.Add` gave the
        // object; the default "ItemPart" is used by `ItemPart` for the clickable parts of viewed
        // items.
        T part = Host.Add<T>(name, parent);
        part.transform.position = position;
        part.gameObject.tag = tag;
        // A collider is added only when the component did not bring one, so parts that already
        // carry a collider keep it. The 0.1 m cube is a default that most callers resize at once.
        if (!part.GetComponent<Collider>()) part.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        return part;
    }

    /// <summary>A click with the mouse over the point, as seen by the camera.</summary>
    static void Click(Camera camera, Vector3 point)
    {
        // `WorldToScreenPoint` puts the mouse over the point as this camera sees it, so the click
        // can hit it whether the camera is the player's view or the item camera.
        GameLoop.SetMousePosition(camera.WorldToScreenPoint(point));
        GameLoop.Tap(KeyCode.Mouse0);
    }

    /// <summary>The angle in degrees between two rotations.</summary>
    static float Degrees(Quaternion a, Quaternion b)
    {
        // Two quaternions meet at a dot product of cos(θ/2), so θ = 2·acos(|dot|). The absolute
        // value treats q and -q, one rotation, alike, and `Min` keeps rounding just above 1 out of
        // `Acos`. Identity against 90° about y: dot 0.7071, acos 0.7854 rad, doubled 1.5708 rad,
        // or 90°.
        return 2f * (float)System.Math.Acos(Mathf.Min(1f, Mathf.Abs(Quaternion.Dot(a, b)))) * Mathf.Rad2Deg;
    }

    /// <summary>An item in the world 1.5 m in front of the player's eyes, to be taken.</summary>
    static Item WorldItem(int id)
    {
        // At (0, 1.7, 1.5) with a 0.3 m box the item sits on the line from screen centre, where
        // the tests put the mouse before `TakeItem`.
        Item item = Part<Item>("Item " + id, new Vector3(0f, 1.7f, 1.5f), "Item");
        item.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
        item.id = id;
        item.haveText = true;
        item.toTake = true;
        // The sprite is loaded by the item's id, so "Items/18" or "Items/8" must exist among the
        // test resources for the inventory to show it.
        item.sprite = Resources.Load<Sprite>("Items/" + id);
        return item;
    }

    /// <summary>The player clicks the item before the eyes and takes it into the inventory.</summary>
    static void TakeItem()
    {
        // Click picks the item up into view, 1.5 s lets the view settle, E takes it, and another
        // 1.5 s lets the view close before the next click reaches the world.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        GameLoop.Tap(KeyCode.E);
        GameLoop.Run(1.5f);
    }

    /// <summary>A mover that brings the camera to target, tagged and placed as the scene holds it.</summary>
    static UniversalMover Mover(Vector3 position, Vector3 target)
    {
        // The 1 m by 1 m, 0.1 m thick box faces the player along z, so a click from screen centre
        // hits it when it stands in front of the camera.
        UniversalMover mover = Part<UniversalMover>("Mover", position, "Mover");
        mover.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
        // A fresh, unparented transform is the point the camera is brought to; the tests later
        // read the camera's z against it, for example 2.55 to 2.6 for a target at z 2.6.
        mover.target = Host.Add<Transform>("Mover target", null);
        mover.target.position = target;
        return mover;
    }

    /// <summary>The infinity stairs: three segments stacked from the floor, each with its trigger where the player stands on it.</summary>
    static InfinityStairsController Stairs()
    {
        // The two crawling cultists and the end hall start inactive, and the three segments are
        // stacked `addedYPos` apart so that segment i stands at y = i·addedYPos.
        InfinityStairsController stairs = Host.Add<InfinityStairsController>("Infinity stairs", null);
        stairs.platePlaceObject = Host.Add<Transform>("Plate place", null);
        stairs.startHoll = Host.Add<Transform>("Start hall", null).gameObject;
        stairs.endHoll = Host.Add<Transform>("End hall", null).gameObject;
        stairs.endHoll.SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            stairs.crawlingCultists.Add(Host.Add<Transform>("Crawling cultist " + i, null).gameObject);
            stairs.crawlingCultists[i].SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            Transform segment = Host.Add<Transform>("Segment " + (i + 1), stairs.transform);
            segment.position = new Vector3(0f, i * stairs.addedYPos, 0f);
            // Each trigger stands 1 m above its segment's origin, a 4×2×4 m trigger box the
            // player's controller enters; `segmentNumber` runs 1 to 3 while the array index runs 0
            // to 2.
            StairsSegment trigger = stairs.segments[i] = Part<StairsSegment>("Trigger", segment.position + Vector3.up, "Untagged", segment);
            trigger.GetComponent<BoxCollider>().size = new Vector3(4f, 2f, 4f);
            trigger.GetComponent<BoxCollider>().isTrigger = true;
            trigger.segmentNumber = i + 1;
            trigger.platePlaceSpawnPoint = Host.Add<Transform>("Plate spawn point", segment);
            // The plate spawn point sits 1 m to the segment's side; the stairs test expects
            // `platePlaceObject` to follow the segment the player entered.
            trigger.platePlaceSpawnPoint.localPosition = new Vector3(1f, 0f, 0f);
        }
        return stairs;
    }

    /// <summary>An item of the puzzle 1.5 m in front of the player's eyes, to be viewed, under the sleeping root.</summary>
    static Item PuzzleItem(string name, Transform root)
    {
        // Parenting to the sleeping root keeps the item's scripts from waking until the test has
        // set all their fields.
        Item item = Part<Item>(name, new Vector3(0f, 1.7f, 1.5f), "Item", root);
        item.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
        return item;
    }

    /// <summary>A part of a viewed item, placed on it.</summary>
    static T ItemPart<T>(string name, Item item, Vector3 localPosition) where T : Component
    {
        // The part is placed at zero and then given a local position, so its place is set relative
        // to the item, whatever the item's world pose.
        T part = Part<T>(name, Vector3.zero, parent: item.transform);
        part.transform.localPosition = localPosition;
        // A 4 cm box keeps neighbouring parts apart; the square chest's flowers stand 6 cm apart,
        // so their boxes never overlap.
        part.GetComponent<BoxCollider>().size = Vector3.one * 0.04f;
        return part;
    }

    /// <summary>The sleeping root of a puzzle's objects, woken as a scene load does.</summary>
    static Transform Room()
    {
        Transform room = Host.Add<Transform>("Room", null);
        // Wiring happens while the root is inactive; setting it active later wakes every child's
        // scripts at once, after all references are set.
        room.gameObject.SetActive(false);
        return room;
    }

    /// <summary>The player clicks the item before the eyes and views it.</summary>
    static void ViewItem()
    {
        // Integer division puts the mouse at the screen centre, on the item 1.5 m ahead; one
        // second lets the ray settle on it before the click.
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        GameLoop.Run(1f);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
    }

    /// <summary>
    /// The clock's ring lasts 30 s, so it is still playing when viewed; clicking the button should
    /// stop it, destroy the hammer script, return the hammer to rest, untag the button and turn it
    /// half round.
    /// </summary>
    [Fact]
    public void TheAlarmClocksButtonStopsItsRingingHammer()
    {
        var level = new LevelScene();
        Transform room = Room();
        Item clock = PuzzleItem("Alarm clock", room);
        // The hammer shares its object with the ringing source, which is why the test can read the
        // source's transform for the hammer's rest rotation after the script is gone.
        AlarmClock_Hammer hammer = ItemPart<AudioSource>("Hammer", clock, new Vector3(0f, 0.16f, 0f)).gameObject.AddComponent<AlarmClock_Hammer>();
        AudioSource ring = hammer.GetComponent<AudioSource>();
        ring.clip = new AudioClip { length = 30f };
        AlarmClock_Button button = ItemPart<AlarmClock_Button>("Button", clock, new Vector3(0.05f, 0.05f, -0.16f));
        // `~0` sets every bit, so the button's raycast mask takes every layer.
        button.mask = ~0;
        button.hammer = hammer;
        room.gameObject.SetActive(true);

        ViewItem();
        Assert.True(level.items.viewItemMode);
        Assert.True(ring.isPlaying);
        // Clicks on parts of a viewed item go through `level.itemCamera`, the camera that renders
        // the item in view.
        Click(level.itemCamera, button.transform.position);
        GameLoop.Run(0.5f);

        Assert.False(ring.isPlaying);
        // A destroyed Unity object compares equal to null, so this checks the hammer script was
        // destroyed, not only disabled.
        Assert.True(hammer == null);
        Assert.Equal(Quaternion.identity, ring.transform.localRotation);
        Assert.Equal("Untagged", button.gameObject.tag);
        // The last argument is the tolerance: any z within 1 degree of 180 passes.
        Assert.Equal(180f, button.transform.localEulerAngles.z, 1f);
    }

    /// <summary>
    /// Flowers pressed out of order should spring back, and all four in order should open the
    /// chest; clicking the lid then swings the cover open and removes the chest script.
    /// </summary>
    [Fact]
    public void TheFlowersPressedInOrderOpenTheSquareChestAndAWrongOneResetsThem()
    {
        var level = new LevelScene();
        Transform room = Room();
        Item item = PuzzleItem("Square chest", room);
        Chest_SquareFlower chest = item.gameObject.AddComponent<Chest_SquareFlower>();
        chest.mask = ~0;
        chest.cover1 = Host.Add<Transform>("Cover 1", item.transform);
        chest.cover2 = Host.Add<Transform>("Cover 2", item.transform);
        chest.openObject = ItemPart<BoxCollider>("Lid", item, new Vector3(0f, 0.1f, -0.16f));
        chest.openObject.enabled = false;
        var flowers = new Chest_SquareFlower_Element[4];
        for (int i = 0; i < 4; i++)
        {
            // Flower x positions are 0.06·i − 0.09: −0.09, −0.03, 0.03 and 0.09, all on the front
            // face at z −0.16.
            Chest_SquareFlower_Element flower = flowers[i] = ItemPart<Chest_SquareFlower_Element>("Flower " + i, item, new Vector3(0.06f * i - 0.09f, 0f, -0.16f));
            flower.chest = chest;
            flower.id = i;
            // `addedPos` of 0.02 in z is how far a pressed flower moves in; the reset checks below
            // expect each flower back at −0.16.
            flower.addedPos = new Vector3(0f, 0f, 0.02f);
            flower.alignTrans = Host.Add<Transform>("Align", flower.transform);
            chest.chestElementns.Add(flower);
        }
        room.gameObject.SetActive(true);
        ViewItem();
        Assert.True(level.items.viewItemMode);

        // Flower 0 then flower 2 skips flower 1, the case the test treats as wrong.
        Click(level.itemCamera, flowers[0].transform.position);
        GameLoop.Run(1f);
        Click(level.itemCamera, flowers[2].transform.position);
        GameLoop.Run(1f);
        // One second after the wrong press flower 2's collider is off, and one second later it is
        // back on, so a flower cannot be clicked while it springs back.
        Assert.False(flowers[2].GetComponent<BoxCollider>().enabled);
        GameLoop.Run(1f);
        Assert.True(flowers[2].GetComponent<BoxCollider>().enabled);
        Assert.Equal(-0.16f, flowers[0].transform.localPosition.z, 3);
        Assert.Equal(-0.16f, flowers[2].transform.localPosition.z, 3);

        // Pressing 0, 1, 2, 3 in order is the right sequence; after it every flower object has
        // been destroyed.
        foreach (Chest_SquareFlower_Element flower in flowers)
        {
            Click(level.itemCamera, flower.transform.position);
            GameLoop.Run(1f);
        }
        Assert.All(flowers, flower => Assert.True(flower == null));
        GameLoop.Run(1f);
        Assert.True(chest.openObject.enabled);
        // One second after the last flower the lid collider is on and cover 1 stands within 1
        // degree of −15 degrees about x.
        Assert.InRange(Degrees(chest.cover1.localRotation, Quaternion.Euler(-15f, 0f, 0f)), 0f, 1f);

        Click(level.itemCamera, chest.openObject.transform.position);
        GameLoop.Run(1f);
        // After the lid click cover 1 has swung to 105 degrees, the lid collider is off again and
        // the chest script is gone.
        Assert.InRange(Degrees(chest.cover1.localRotation, Quaternion.Euler(105f, 0f, 0f)), 0f, 1f);
        Assert.False(chest.openObject.enabled);
        Assert.True(chest == null);
    }

    /// <summary>
    /// Entering each segment should make the next one active and stacked `addedYPos` above it,
    /// carry the plate place along, and from the second floor on hide the segment behind.
    /// </summary>
    [Fact]
    public void WalkingTheInfinityStairsReStacksTheSegmentsSoTheyNeverEnd()
    {
        InfinityStairsController stairs = Stairs();
        Transform player = Host.Add<CharacterController>("Player", null).transform;
        player.tag = "Player";
        // One step lets the stairs run their start-up before the player enters any trigger.
        GameLoop.Step();

        // The player climbs through segments 1, 2, 3 and comes to segment 1 again, now the fourth
        // floor. The steps themselves are not built, so the host puts the player on each segment.
        float[] floors = new float[4];
        for (int floor = 0; floor < 4; floor++)
        {
            // `floor % 3` cycles 0, 1, 2, 0, so the fourth pass re-enters segment 1's trigger.
            StairsSegment entered = stairs.segments[floor % 3];
            floors[floor] = entered.transform.position.y;
            player.position = entered.transform.position;
            GameLoop.Step();

            StairsSegment next = stairs.segments[(floor + 1) % 3];
            Assert.True(next.transform.parent.gameObject.activeSelf);
            // The next segment must stand exactly one `addedYPos` above the entered one; on the
            // fourth pass that is segment 2, placed over segment 1's new height.
            Assert.Equal(entered.transform.parent.position.y + stairs.addedYPos, next.transform.parent.position.y, 3);
            Assert.Same(entered.transform.parent, stairs.platePlaceObject.parent);
            // The segment two ahead, the one behind the player, is the one that must be hidden; on
            // floor 0 nothing is behind yet, so the check starts at floor 1.
            if (floor > 0) Assert.False(stairs.segments[(floor + 2) % 3].transform.parent.gameObject.activeSelf);
        }
        // Segment 3 stands at 2·addedYPos, so segment 1 is moved to 3·addedYPos, and its trigger 1
        // m above gives 3·addedYPos + 1.
        Assert.Equal(3 * stairs.addedYPos + 1f, floors[3], 3);
        Assert.False(stairs.startHoll.activeSelf);
        Assert.False(stairs.crawlingCultists[0].activeSelf);
        // By the end the start hall is off and only the second crawling cultist is shown.
        Assert.True(stairs.crawlingCultists[1].activeSelf);
    }

    /// <summary>
    /// Taking item 18 and using it on the piano should show the notes and its mover; through the
    /// mover, the keys 1, 1, 4, 3 should solve it, and the camera returns once it is solved.
    /// </summary>
    [Fact]
    public void WithTheNotesThePianoIsReachedThroughItsMoverAndTheRightKeysOpenIt()
    {
        var level = new LevelScene();
        WorldItem(18);
        // The piano stands 2.5 m ahead, behind the item at 1.5 m, so once the item is taken the
        // centre ray falls through to the piano.
        PianoController piano = Part<PianoController>("Piano", new Vector3(0f, 1.7f, 2.5f), "Piano");
        piano.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
        piano.itemMask = ~0;
        // The four-character code holds key numbers; each key's `keyNumber` is its 1-based
        // position as a string.
        piano.correctSequence = "1143";
        piano.musicNotesObject = Host.Add<Transform>("Notes on the piano", null).gameObject;
        piano.musicNotesObject.SetActive(false);
        piano.musicNotes.Add(Host.Add<TextMesh>("Note", piano.musicNotesObject.transform));
        piano.solvedAnimator = Host.Add<Animator>("Secret door", null);
        piano.solvedAnimator.enabled = false;
        piano.mover = Mover(new Vector3(0f, 1.7f, 2.3f), new Vector3(0f, 1.7f, 2.6f));
        // Mover and notes start hidden; giving the piano its item is what shows them.
        piano.mover.gameObject.SetActive(false);
        var keys = new PianoKey[4];
        for (int i = 0; i < 4; i++)
        {
            // Keys stand in a row 0.1 m apart at x −0.15 to 0.15, 0.5 m behind the piano face,
            // reached only from the mover's view.
            keys[i] = Part<PianoKey>("Key " + (i + 1), new Vector3(0.1f * i - 0.15f, 1.6f, 3f), "PianoKey", piano.transform);
            keys[i].pianoController = piano;
            keys[i].keyNumber = (i + 1).ToString();
            keys[i].sound = new AudioClip();
        }
        // The piano shows when the player comes into the room.
        ActiveTrigger_ReplaceMeshes room = Part<ActiveTrigger_ReplaceMeshes>("Room", Vector3.zero, "Untagged");
        // The room's trigger box sits at the origin, where the player stands, so the one-second
        // run below lets it activate the piano.
        room.GetComponent<BoxCollider>().isTrigger = true;
        room.activatedObject = new List<GameObject> { piano.gameObject };
        room.deactivatedObject = new List<GameObject>();
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        GameLoop.Run(1f);
        Assert.True(piano.gameObject.activeSelf);

        // `WorldItem(18)` stands 1.5 m ahead, in the centre ray, so `TakeItem` lands on it.
        TakeItem();
        Assert.Contains(18, level.itemsDB.ownedItems);
        GameLoop.Run(0.1f);
        // After 0.1 s the cursor has turned into the hand over the piano while the item is held,
        // the sign that a click will use it.
        Assert.Same(level.cursor.handMove, level.cursor.cursorImg.sprite);
        // The click uses the item: it leaves the inventory and the notes appear at once, while the
        // mover shows one step later.
        GameLoop.Tap(KeyCode.Mouse0);
        Assert.DoesNotContain(18, level.itemsDB.ownedItems);
        Assert.True(piano.musicNotesObject.activeSelf);
        GameLoop.Step();
        Assert.True(piano.mover.gameObject.activeSelf);

        // Clicking the active mover starts mover mode; 3.5 s lets the camera reach the target at z
        // 2.6, within the asserted 2.55 to 2.6 m.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(3.5f);
        Assert.True(level.gameManager.moverMode);
        Assert.InRange(level.camera.transform.position.z, 2.55f, 2.6f);
        GameLoop.Run(1f);
        // One second more fades the note text in to full alpha.
        Assert.Equal(1f, piano.musicNotes[0].color.a, 3);

        // The five wrong presses include key 2 twice, so its source holds two one-shots, and the
        // piano stays unsolved.
        foreach (int key in new[] { 1, 4, 2, 3, 2 })
            Click(level.camera, keys[key - 1].transform.position);
        Assert.False(piano.solvedAnimator.enabled);
        Assert.Equal(2, keys[1].GetComponent<AudioSource>().OneShots.Count);
        // Ending on 1, 1, 4, 3 matches `correctSequence` and enables the secret door's animator.
        foreach (int key in new[] { 1, 1, 4, 3 })
            Click(level.camera, keys[key - 1].transform.position);
        Assert.True(piano.solvedAnimator.enabled);
        // While solved, the mover is untagged; 4 s later the player is back at the start with ray
        // and controller on and the notes faded to zero, and 1.5 s after that the mover is tagged
        // again.
        Assert.Equal("Untagged", piano.mover.tag);

        GameLoop.Run(4f);
        Assert.False(level.gameManager.moverMode);
        Assert.InRange(level.camera.transform.position.z, 0f, 0.05f);
        Assert.True(level.ray.enabled);
        Assert.True(level.fpc.enabled);
        Assert.Equal(0f, piano.musicNotes[0].color.a, 3);
        GameLoop.Run(1.5f);
        Assert.Equal("Mover", piano.mover.tag);
    }

    /// <summary>
    /// Three key parts each turn about z on click; once every part stands at its `rotY`, the
    /// passage opens, the parts are removed and the player leaves mover mode.
    /// </summary>
    [Fact]
    public void TheRotatingKeyIsDoneWhenEveryPartStandsAtItsSolvedAngle()
    {
        var level = new LevelScene();
        WorldItem(8);
        Transform room = Room();
        // The hole sits under the sleeping root and is woken with it, after `WorldItem(8)` has
        // already been placed.
        P_KeyController key = Part<P_KeyController>("Key hole", new Vector3(0f, 1.7f, 2.5f), "LustghaaKey", room);
        key.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
        key.itemMask = ~0;
        key.keyItem = Host.Add<Transform>("Inserted key", key.transform).gameObject;
        // The inserted key, the passage and the animator all start off; using item 8 should turn
        // on the inserted key first.
        key.keyItem.SetActive(false);
        key.animator = key.gameObject.AddComponent<Animator>();
        key.animator.enabled = false;
        key.solvedObjectActivation = Host.Add<Transform>("Opened passage", null).gameObject;
        key.solvedObjectActivation.SetActive(false);
        key.mover = Mover(new Vector3(0f, 1.7f, 2.3f), new Vector3(0f, 1.7f, 2.6f));
        key.mover.gameObject.SetActive(false);
        var parts = new P_KeyElement[3];
        for (int i = 0; i < 3; i++)
        {
            MeshRenderer look = Part<MeshRenderer>("Key part " + i, new Vector3(0.15f * i - 0.15f, 1.7f, 3f), parent: key.transform);
            look.material = Resources.Load<Material>("Materials/Key part");
            GameObject part = look.gameObject;
            part.AddComponent<AudioSource>().clip = new AudioClip();
            part.AddComponent<Highlight>();
            parts[i] = part.AddComponent<P_KeyElement>();
            parts[i].keyController = key;
            parts[i].state = P_KeyElement.State.RotZ;
            // Solved angles are 45, 90 and 135 degrees for parts 0, 1 and 2, before part 2 is
            // changed below.
            parts[i].rotY = 45f * (i + 1);
        }
        // The last part stands at 225 degrees and is solved at 0, past the wrap at 360.
        parts[2].transform.localEulerAngles = new Vector3(0f, 0f, 225f);
        // Part 2, at 225 degrees, must reach 0; below it is clicked three times, as part 0 is
        // clicked once to 45 and part 1 twice to 90.
        parts[2].rotY = 0f;
        room.gameObject.SetActive(true);
        // Reading `material` gives this renderer its own material, so the highlight checks below
        // see only part 0's colour.
        Material firstPart = parts[0].GetComponent<MeshRenderer>().material;
        Color ownColor = firstPart.color;
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        GameLoop.Run(1f);

        // Clicking with item 8 held puts the key into the hole at once and removes 8 from the
        // inventory.
        TakeItem();
        GameLoop.Tap(KeyCode.Mouse0);
        Assert.True(key.keyItem.activeSelf);
        Assert.DoesNotContain(8, level.itemsDB.ownedItems);
        GameLoop.Run(0.2f);
        Assert.True(key.mover.gameObject.activeSelf);
        // Part colliders stay off until the player is in the mover's view; 3.5 s after the mover
        // click they are on.
        Assert.False(parts[0].GetComponent<Collider>().enabled);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(3.5f);
        Assert.True(parts[0].GetComponent<Collider>().enabled);

        // Hovering over part 0 tints it with its highlight colour, and moving the mouse to the
        // screen corner gives back its own colour.
        GameLoop.SetMousePosition(level.camera.WorldToScreenPoint(parts[0].transform.position));
        GameLoop.Step();
        Assert.Equal(parts[0].GetComponent<Highlight>().highlightColor, firstPart.color);
        GameLoop.SetMousePosition(Vector3.zero);
        GameLoop.Step();
        Assert.Equal(ownColor, firstPart.color);

        // Part i is clicked i + 1 times, 0.6 s apart so each turn ends before the next; the
        // passage must stay closed until the very last click.
        for (int i = 0; i < 3; i++)
            for (int turn = 0; turn <= i; turn++)
            {
                Assert.False(key.solvedObjectActivation.activeSelf);
                Click(level.camera, parts[i].transform.position);
                GameLoop.Run(0.6f);
            }
        Assert.True(key.solvedObjectActivation.activeSelf);
        Assert.True(key.animator.enabled);
        // After solving, every part has been destroyed and the material keeps its own colour, not
        // a stuck highlight.
        Assert.All(parts, part => Assert.True(part == null));
        Assert.Equal(ownColor, firstPart.color);
        GameLoop.Run(4f);
        Assert.False(level.gameManager.moverMode);
        // 4 s later the player has left mover mode, the mover's collider is off and the key
        // controller itself is gone.
        Assert.False(key.mover.GetComponent<Collider>().enabled);
        Assert.True(key == null);
    }

    /// <summary>
    /// Dragging the lamp so its beam lies across both receivers should open the door; turning it
    /// away should close it.
    /// </summary>
    [Fact]
    public void TheLampsDraggedToLightEveryReceiverOpenTheDoor()
    {
        var level = new LevelScene();
        P_LightMachine machine = Host.Add<P_LightMachine>("Light machine", null);
        machine.animator = Host.Add<Animator>("Door", null);
        machine.mask = ~0;
        machine.dragRigidbody = level.drag;
        // The "Lever" tag is what the drag uses to pick the lamp's rigidbody, 2 m ahead in the
        // centre ray.
        Rigidbody lamp = Part<Rigidbody>("Lamp", new Vector3(0f, 1.7f, 2f), "Lever");
        lamp.GetComponent<BoxCollider>().size = Vector3.one * 0.3f;
        // The beam is the lamp's child, centred 2.5 m beyond the lamp and 4 m long in z, so it
        // turns with the lamp.
        BoxCollider beam = Part<BoxCollider>("Beam", new Vector3(0f, 1.7f, 4.5f), "Light", lamp.transform);
        beam.size = new Vector3(0.1f, 0.1f, 4f);
        beam.isTrigger = true;
        var receivers = new P_LightController[2];
        for (int i = 0; i < 2; i++)
        {
            Transform frame = Host.Add<Animator>("Receiver " + i, null).transform;
            // Receivers stand at x 3 and 4.5, level with the lamp, with 0.5 m trigger boxes; each
            // one's parent carries the animator that receives "close".
            receivers[i] = Part<P_LightController>("Eye", new Vector3(3f + 1.5f * i, 1.7f, 2f), "Untagged", frame);
            receivers[i].GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
            receivers[i].GetComponent<BoxCollider>().isTrigger = true;
            receivers[i].machine = machine;
            receivers[i].dragRigidbody = level.drag;
        }
        GameLoop.Run(1f);

        // Pressing the left button over the lamp stops camera look, frees the cursor and hooks the
        // "Rigidbody dragger" spring joint to the lamp.
        GameLoop.PressMouse(0);
        GameLoop.Step();
        Assert.False(level.fpc.cameraIsLooking);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        SpringJoint spring = GameObject.Find("Rigidbody dragger").GetComponent<SpringJoint>();
        Assert.Same(lamp, spring.connectedBody);
        GameLoop.SetMousePosition(new Vector3(Screen.width, Screen.height / 2, 0f));
        GameLoop.Step();
        // Moving the mouse to the right edge drags the spring's end more than 1 m to the right.
        Assert.True(spring.transform.position.x > 1f);
        // The spring turns the lamp on its stand toward the mouse, as the engine's physics would.
        lamp.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        // At 90 degrees about y the beam's offset (0, 0, 2.5) becomes (2.5, 0, 0): the beam spans
        // x 0.5 to 4.5 at z 2, touching both receivers, so the door gets "open".
        GameLoop.Run(0.1f);
        Assert.True(machine.animator.GetBool("open"));
        Assert.True(receivers[0].transform.parent.GetComponent<Animator>().GetBool("close"));

        // Releasing the button gives back camera look and the locked cursor and unhooks the lamp.
        GameLoop.ReleaseMouse(0);
        GameLoop.Step();
        Assert.True(level.fpc.cameraIsLooking);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Null(spring.connectedBody);

        // At 30 degrees the offset becomes about (1.25, 0, 2.17), away from the receivers at z 2,
        // so the door's "open" goes false and "close" true.
        lamp.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        GameLoop.Run(0.1f);
        Assert.False(machine.animator.GetBool("open"));
        Assert.True(machine.animator.GetBool("close"));
    }

    /// <summary>
    /// Dials set to the code open the padlock; then both lids open and the wrench inside can be
    /// taken into the inventory.
    /// </summary>
    [Fact]
    public void TheToolboxPadlocksCodeOpensTheToolboxAndItsItemCanBeTaken()
    {
        var level = new LevelScene();
        Transform room = Room();
        Item toolbox = PuzzleItem("Toolbox", room);
        toolbox.gameObject.AddComponent<Animator>();
        ToolboxController box = toolbox.gameObject.AddComponent<ToolboxController>();
        box.mask = ~0;
        // Each character of the code is one dial's number, dial 0 first.
        box.correctSolution = "213";
        box.padlockCollider = ItemPart<BoxCollider>("Padlock", toolbox, new Vector3(-0.1f, 0.17f, 0f));
        box.padlockAnimator = box.padlockCollider.gameObject.AddComponent<Animator>();
        box.padlockAnimator.enabled = false;
        for (int i = 0; i < 3; i++)
        {
            PadlockKey dial = box.padlockKeys[i] = ItemPart<PadlockKey>("Dial " + i, toolbox, new Vector3(-0.115f, 0.196f, 0.02f * (i - 1)));
            dial.GetComponent<BoxCollider>().size = Vector3.one * 0.012f;
            dial.gameObject.AddComponent<AudioSource>().enabled = false;
            dial.toolboxController = box;
            // Every dial starts on 1, so reaching "213" takes one turn of dial 0 and two of dial
            // 2.
            dial.currentNumber = 1;
        }
        box.leftCollider = ItemPart<BoxCollider>("Left lid", toolbox, new Vector3(0f, 0.1f, 0.1f));
        box.rightCollider = ItemPart<BoxCollider>("Right lid", toolbox, new Vector3(0f, 0.1f, -0.1f));
        Item wrench = ItemPart<Item>("Wrench", toolbox, new Vector3(0f, 0.05f, 0f));
        wrench.id = 5;
        wrench.toTake = true;
        wrench.sprite = Resources.Load<Sprite>("Items/5");
        ItemPart inside = wrench.gameObject.AddComponent<ItemPart>();
        inside.putDown = true;
        inside.putDownItem = toolbox;
        wrench.gameObject.AddComponent<ItemPartCursor>().cursorType = ItemPartCursor.CursorType.hand;
        room.gameObject.SetActive(true);

        ViewItem();
        Assert.True(level.items.viewItemMode);
        // Clicking the padlock zooms into it: near clip 0.01, item rotation off, and the universal
        // button group shown instead of the single one.
        Click(level.camera, box.padlockCollider.transform.position);
        GameLoop.Run(1.5f);
        Assert.Equal(0.01f, level.camera.nearClipPlane, 3);
        Assert.False(level.items.canRotate);
        Assert.True(level.itemPanel.universalElementsGroup.gameObject.activeSelf);
        Assert.False(level.itemPanel.singleBtnElementsGroups.gameObject.activeSelf);

        // The padlock must stay shut before each of these three turns.
        foreach (int dial in new[] { 0, 2, 2 })
        {
            Assert.False(box.padlockAnimator.enabled);
            Click(level.camera, box.padlockKeys[dial].transform.position);
            GameLoop.Run(1f);
        }
        // Each turn adds one to the dial, so one turn on dial 0 and two on dial 2 give 2, 1, 3.
        Assert.Equal(new[] { 2, 1, 3 }, System.Array.ConvertAll(box.padlockKeys, dial => dial.currentNumber));
        Assert.True(box.padlockAnimator.enabled);
        Assert.True(level.items.canRotate);
        Assert.False(box.leftCollider.enabled);
        // The lid colliders stay off while the padlock opens and are on again after 3.5 s.
        GameLoop.Run(3.5f);
        Assert.True(box.leftCollider.enabled);

        Click(level.camera, box.leftCollider.transform.position);
        Click(level.camera, box.rightCollider.transform.position);
        // Each lid click fires its animator trigger, "Left" then "Right", in click order.
        Assert.Equal(new[] { "Left", "Right" }, toolbox.GetComponent<Animator>().Triggers);
        Click(level.camera, wrench.transform.position);
        GameLoop.Run(1.5f);
        // Clicking the wrench puts it in view in place of the toolbox; E takes it, so item 5 is
        // owned and the wrench object is gone.
        Assert.Same(wrench.gameObject, level.items.currentItem);
        GameLoop.Tap(KeyCode.E);
        GameLoop.Run(1.5f);
        Assert.Contains(5, level.itemsDB.ownedItems);
        Assert.True(wrench == null);
    }

    /// <summary>
    /// Two round symbols turned to the right angle unlock the chest: the latch moves, the cover
    /// slides back and its handle swings the cover open.
    /// </summary>
    [Fact]
    public void TurningTheRoundSymbolsRightOpensTheRoundChest()
    {
        var level = new LevelScene();
        Transform room = Room();
        Item item = PuzzleItem("Round chest", room);
        Chest_RoundSymbol chest = item.gameObject.AddComponent<Chest_RoundSymbol>();
        item.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        chest.mask = ~0;
        // `bx` is set to the cover's own box, which the test expects to be off once the chest is
        // unlocked.
        chest.mainItem = item;
        chest.cover = Host.Add<Transform>("Cover", item.transform);
        chest.cover.localPosition = new Vector3(0f, 0.16f, 0f);
        BoxCollider coverBox = chest.cover.gameObject.AddComponent<BoxCollider>();
        coverBox.size = new Vector3(0.3f, 0.02f, 0.3f);
        chest.bx = coverBox;
        BoxCollider handle = ItemPart<BoxCollider>("Lid handle", item, new Vector3(0f, 0.21f, -0.1f));
        // Reparenting with the world pose kept makes the handle move with the cover while staying
        // where `ItemPart` placed it.
        handle.transform.SetParent(chest.cover, true);
        handle.enabled = false;
        chest.openObject.Add(handle);
        ItemPartAnimation latch = Host.Add<ItemPartAnimation>("Latch", item.transform);
        latch.addedPos = new Vector3(0f, 0.05f, 0f);
        chest.animationParts.Add(latch);
        var symbols = new Chest_RoundSymbol_Element[2];
        for (int i = 0; i < 2; i++)
        {
            symbols[i] = ItemPart<Chest_RoundSymbol_Element>("Symbol " + i, item, new Vector3(0.1f * i - 0.05f, 0f, -0.16f));
            // Symbol 0 starts at 180 degrees and symbol 1 at 270, a quarter turn further; the test
            // turns symbol 0 twice and symbol 1 once.
            symbols[i].transform.localEulerAngles = new Vector3(0f, 0f, 180f + 90f * i);
            symbols[i].gameObject.AddComponent<AudioSource>().playOnAwake = false;
            symbols[i].chest = chest;
        }
        room.gameObject.SetActive(true);
        ViewItem();
        Assert.True(level.items.viewItemMode);

        // The chest's own source must stay silent until the last turn; after the sequence it has
        // played once, both symbols are untagged and symbol 0 has played twice.
        foreach (int symbol in new[] { 0, 1, 0 })
        {
            Assert.Equal(0, item.GetComponent<AudioSource>().PlayCount);
            Click(level.itemCamera, symbols[symbol].transform.position);
            GameLoop.Run(0.8f);
        }
        Assert.Equal(1, item.GetComponent<AudioSource>().PlayCount);
        Assert.All(symbols, symbol => Assert.Equal("Untagged", symbol.tag));
        Assert.Equal(2, symbols[0].GetComponent<AudioSource>().PlayCount);
        // 1.5 s later the latch has risen 0.05 m, the cover has slid to z 0.19, its box is off and
        // the handle can be clicked.
        GameLoop.Run(1.5f);
        Assert.Equal(0.05f, latch.transform.localPosition.y, 2);
        Assert.Equal(0.19f, chest.cover.localPosition.z, 2);
        Assert.False(chest.bx.enabled);
        Assert.True(handle.enabled);

        Click(level.itemCamera, handle.transform.position);
        GameLoop.Run(1.5f);
        Assert.False(handle.enabled);
        Assert.InRange(Degrees(chest.cover.localRotation, Quaternion.Euler(-120f, 0f, 0f)), 0f, 1f);
        // Opening the lid swings the cover to −120 degrees and leaves the camera 0.75 m from the
        // item; the chest script is then gone.
        Assert.Equal(0.75f, Vector3.Distance(level.camera.transform.position, item.transform.position), 2);
        Assert.True(chest == null);
    }

    /// <summary>
    /// A card of three parts opens fold by fold; each fold shows the next part, puts it in view and
    /// shows that part's text.
    /// </summary>
    [Fact]
    public void OpeningTheCardShowsEachPartsText()
    {
        var level = new LevelScene();
        Transform room = Room();
        CardItemController card = Host.Add<CardItemController>("Card", room);
        card.mainCam = level.itemCamera;
        card.itemMask = ~0;
        card.cardAnimator = Host.Add<Animator>("Card model", card.transform);
        card.card = card.cardAnimator.transform;
        for (int i = 0; i < 3; i++)
        {
            // All three parts stand in the same place, so whichever is active is the one in the
            // centre ray.
            Item part = Part<Item>("Card part " + i, new Vector3(0f, 1.7f, 1.5f), "Item", card.transform);
            part.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.02f);
            part.id = 10 + i;
            part.haveText = true;
            part.gameObject.AddComponent<AudioSource>().playOnAwake = false;
            card.cardParts[i] = part.gameObject;
            // The last part gets no fold, since nothing opens after it.
            if (i == 2) break;
            CardItem fold = Part<CardItem>("Fold", new Vector3(0.1f, 1.7f, 1.5f), parent: part.transform);
            // Only the first part's fold starts clickable; the second part is unclickable until
            // the first fold is opened.
            fold.GetComponent<BoxCollider>().enabled = i == 0;
            fold.id = i + 1;
            fold.cardContoller = card;
        }
        card.cardParts[2].SetActive(false);
        room.gameObject.SetActive(true);
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        GameLoop.Run(1.2f);
        // Within 1.2 s the card has hidden part 1, leaving part 0 as the only visible face.
        Assert.False(card.cardParts[1].activeSelf);

        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        Assert.Equal("Item 10", level.itemPanel.itemText.text);
        for (int part = 1; part <= 2; part++)
        {
            // The fold is child 0 of the part being opened.
            Click(level.itemCamera, card.cardParts[part - 1].transform.GetChild(0).position);
            Assert.True(card.cardParts[part].activeSelf);
            Assert.False(card.cardParts[part - 1].activeSelf);
            Assert.Same(card.cardParts[part], level.items.currentItem);
            Assert.Equal("Item " + (10 + part), level.itemPanel.itemText.text);
            // The viewed item becomes the next part and the panel shows "Item 10+p", while
            // `item_text` reads "Item p".
            Assert.Equal("Item " + part, level.items.currentItemScript.item_text);
            GameLoop.Run(1.5f);
        }
        Assert.Equal(new[] { "Open_1", "Open_2" }, card.cardAnimator.Triggers);
        // Both "Open" triggers fired in order, the card model ends under part 2 and part 1's
        // source played once.
        Assert.Same(card.cardParts[2].transform, card.card.parent);
        Assert.Equal(1, card.cardParts[1].GetComponent<AudioSource>().PlayCount);
    }

    [Fact]
    public void TheSteamMachinesLeverSwitchesSteamSoundsLeverAndAnimation()
    {
        var level = new LevelScene();
        Transform room = Room();
        SteamSexMachine machine = Host.Add<SteamSexMachine>("Steam machine", room);
        machine.transform.position = new Vector3(0f, 1.7f, 2.5f);
        machine.mask = ~0;
        machine.steamPartlice = Host.Add<ParticleSystem>("Steam", machine.transform);
        machine.animator = machine.gameObject.AddComponent<Animator>();
        machine.animator.enabled = false;
        machine.lever = Part<Transform>("Lever", new Vector3(0f, 1.7f, 1.5f), "Lever", machine.transform);
        machine.steamAudio = Host.Add<AudioSource>("Steam audio", machine.transform);
        machine.machineAudio = Host.Add<AudioSource>("Machine audio", machine.transform);
        machine.startEndAudio = Host.Add<AudioSource>("Start and end audio", machine.transform);
        foreach (AudioSource source in new[] { machine.steamAudio, machine.machineAudio })
        {
            source.playOnAwake = false;
            source.loop = true;
            source.clip = new AudioClip();
        }
        machine.startEndAudio.playOnAwake = false;
        machine.startClip = new AudioClip { name = "Start" };
        machine.endClip = new AudioClip { name = "End" };
        room.gameObject.SetActive(true);
        // 1.5 s after waking the machine has added 3 madness points and started its animator.
        GameLoop.Run(1.5f);

        Assert.Equal(3, level.madness.madnessPoints);
        Assert.True(machine.animator.enabled);
        for (int click = 0; click < 3; click++)
        {
            // Even clicks find the machine running and odd ones stopped, so the lever toggles from
            // its first state, which is on.
            bool on = click % 2 == 0;
            Assert.Equal(on, machine.steamPartlice.isPlaying);
            Assert.Equal(on, machine.steamAudio.isPlaying && machine.machineAudio.isPlaying);
            Assert.Equal(on ? 2.2f : 0f, machine.animator.speed, 2);
            Assert.InRange(Degrees(machine.lever.localRotation, Quaternion.Euler(0f, on ? -90f : 0f, 0f)), 0f, 1f);
            // `OneShots[click]` is the sound of the state just reached: the start clip already
            // played on waking, then end, then start.
            Assert.Same(on ? machine.startClip : machine.endClip, machine.startEndAudio.OneShots[click]);
            GameLoop.Tap(KeyCode.Mouse0);
            GameLoop.Run(1.5f);
        }
    }

    [Fact]
    public void ThePhoneRingsIsAnsweredAndRingsAgainWhenThePlayerWalksAway()
    {
        var level = new LevelScene();
        Transform room = Room();
        Item item = PuzzleItem("Telephone", room);
        Telephone phone = item.gameObject.AddComponent<Telephone>();
        phone.lampAnimator = Host.Add<Animator>("Lamp", room);
        phone.playerTransform = level.player.transform;
        phone.audioSource = item.gameObject.AddComponent<AudioSource>();
        phone.audioSource.playOnAwake = false;
        // 60 s clips keep each sound playing for the length of the test.
        phone.ringClip = new AudioClip { name = "Ring", length = 60f };
        phone.busyClip = new AudioClip { name = "Busy", length = 60f };
        phone.rustleClip = new AudioClip { name = "Rustle", length = 60f };
        // Both sets of call buttons are parented to the item panel's telephone groups, so the
        // panel shows them when it shows its group.
        Transform buttons = level.itemPanel.telephoneBtnsElementsGroup.transform;
        phone.pickUpBtn = Host.Add<Button>("Pick up", buttons);
        phone.putDownBtn = Host.Add<Button>("Put down", buttons);
        phone.singlePutDown = Host.Add<Button>("Put down", level.itemPanel.telephoneBtnSingleElementsGroup.transform);
        phone.activatedRing1 = Host.Add<Transform>("After the first call", room).gameObject;
        phone.activatedRing1.SetActive(false);
        phone.activatedRing2 = Host.Add<Transform>("After the second call", room).gameObject;
        phone.activatedRing2.SetActive(false);
        MeshRenderer body = Host.Add<MeshRenderer>("Body", item.transform);
        body.material = Resources.Load<Material>("Materials/Telephone");
        phone.mats.Add(body);
        phone.constPhone = Resources.Load<Texture2D>("Textures/Telephone");
        phone.ringingPhone = Resources.Load<Texture2D>("Textures/Telephone ringing");
        phone.pickUpPhone = Resources.Load<Texture2D>("Textures/Telephone picked up");
        phone.itemMask = ~0;
        TelephoneButton talk = ItemPart<TelephoneButton>("Talk button", item, new Vector3(0.05f, 0f, -0.16f));
        talk.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        talk.talkButon = true;
        room.gameObject.SetActive(true);
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));

        // At 59 s the phone is quiet with its plain texture; by 60.5 s it rings with the lamp
        // playing and objective 6 set.
        GameLoop.Run(59f);
        Assert.False(phone.isRinging);
        Assert.Same(phone.constPhone, body.material.mainTexture);
        GameLoop.Run(1.5f);
        Assert.True(phone.isRinging);
        Assert.Equal(new[] { "Play" }, phone.lampAnimator.Triggers);
        Assert.Same(phone.ringClip, phone.audioSource.clip);
        Assert.True(phone.audioSource.isPlaying);
        Assert.Same(phone.ringingPhone, body.material.mainTexture);
        Assert.Equal(6, MainObjectivesManager.currentMainObjectiveId);

        // The first call: answered with the phone's own button, put down through the UI.
        GameLoop.Tap(KeyCode.Mouse0);
        // The player clicks the ringing phone into view, and the two-button telephone group shows.
        GameLoop.Run(1.5f);
        Assert.True(level.itemPanel.telephoneBtnsElementsGroup.gameObject.activeSelf);
        Click(level.camera, talk.transform.position);
        Assert.False(phone.isRinging);
        Assert.Same(phone.busyClip, phone.audioSource.clip);
        Assert.Same(phone.pickUpPhone, body.material.mainTexture);
        // Answering with the talk button stops the ring, plays the busy clip, shows the picked-up
        // texture and clears the objective to −1.
        Assert.Equal(-1, MainObjectivesManager.currentMainObjectiveId);
        Assert.Equal(1, talk.GetComponent<AudioSource>().PlayCount);
        GameLoop.Run(0.5f);
        Assert.True(level.itemPanel.telephoneBtnSingleElementsGroup.gameObject.activeSelf);
        // The single put-down button is pressed directly here, as its `onClick` would be; the view
        // then closes, the sound stops and the first call's objects appear.
        phone.singlePutDown.onClick.Invoke();
        GameLoop.Run(1.5f);
        Assert.False(level.items.viewItemMode);
        Assert.False(phone.audioSource.isPlaying);
        Assert.True(phone.activatedRing1.activeSelf);

        // Walking back with S until the phone rings, or until z −20, expects the second ring
        // between 10 and 10.5 m from the phone.
        GameLoop.Press(KeyCode.S);
        while (!phone.isRinging && level.player.transform.position.z > -20f) GameLoop.Step();
        GameLoop.Release(KeyCode.S);
        Assert.InRange(Vector3.Distance(item.transform.position, level.player.transform.position), 10f, 10.5f);
        Assert.Same(phone.ringClip, phone.audioSource.clip);

        // The second call: answered and put down through the UI.
        GameLoop.Press(KeyCode.W);
        while (level.player.transform.position.z < 0f) GameLoop.Step();
        GameLoop.Release(KeyCode.W);
        // After walking back to z 0, the mouse is centred again so the click lands on the phone.
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        GameLoop.Run(0.5f);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        // Picking up through the UI plays the rustle clip; Escape then closes the view, stops the
        // sound and shows the second call's objects.
        phone.pickUpBtn.onClick.Invoke();
        Assert.Same(phone.rustleClip, phone.audioSource.clip);
        Assert.True(phone.audioSource.isPlaying);
        GameLoop.Run(0.5f);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        Assert.False(phone.audioSource.isPlaying);
        Assert.True(phone.activatedRing2.activeSelf);
        // Each call added one "Play" and one "Stop" to the lamp.
        Assert.Equal(new[] { "Play", "Stop", "Play", "Stop" }, phone.lampAnimator.Triggers);
    }

    /// <summary>
    /// Adds each action to the button's `onClick`, so invoking it runs them in the order passed.
    /// </summary>
    static Button LaptopButton(string name, Transform parent, params UnityEngine.Events.UnityAction[] actions)
    {
        Button button = Host.Add<Button>(name, parent);
        foreach (var action in actions) button.onClick.AddListener(action);
        return button;
    }

    [Fact]
    public void TheLaptopsSearchTabsArticlesAndMapPointLeadToTheNewObjective()
    {
        var level = new LevelScene();
        Transform room = Room();
        // The canvas group starts at alpha 0; the screen is shown only after the player comes to
        // the laptop through its mover.
        LaptopController laptop = Host.Add<CanvasGroup>("Laptop screen", room).gameObject.AddComponent<LaptopController>();
        laptop.GetComponent<CanvasGroup>().alpha = 0f;
        Objective objective = laptop.gameObject.AddComponent<Objective>();
        objective.mainObjective = true;
        objective.objectiveId = 7;
        laptop.gameObject.AddComponent<Plot>().id = 3;
        laptop.universalMover = Mover(new Vector3(0f, 1.7f, 1.5f), new Vector3(0f, 1.7f, 1.8f));
        laptop.uiCamera = Host.Add<Camera>("Laptop camera", room);
        laptop.uiCamera.orthographic = true;
        laptop.menuStartAnim = Host.Add<Animator>("Start menu", laptop.transform);
        laptop.blackScreenAnim = Host.Add<Animator>("Black screen", laptop.transform);
        laptop.mapAnim = Host.Add<Animator>("Map point popup", laptop.transform);
        laptop.timerTextField = Host.Add<Text>("Clock", laptop.transform);
        laptop.typingAudio = Host.Add<AudioSource>("Typing", laptop.transform);
        laptop.typingAudio.playOnAwake = false;
        laptop.typingAudio.loop = true;
        laptop.typingAudio.clip = new AudioClip();
        // Each arrow gets a "Highlight" child and is found again by name.
        foreach (string arrow in new[] { "Left arrow", "Right arrow" })
            Host.Add<Transform>("Highlight", Host.Add<Button>(arrow, laptop.transform).transform);
        laptop.leftArrow = laptop.transform.Find("Left arrow").gameObject;
        laptop.rightArrow = laptop.transform.Find("Right arrow").gameObject;
        var pages = new GameObject[3];
        foreach (string page in new[] { "Search page", "Results page", "Map page" })
        {
            LaptopBroswerWindowController tab = Host.Add<LaptopBroswerWindowController>(page + " tab", laptop.transform);
            // Pages are indexed by the tab count before adding, so page i belongs to tab i; only
            // the search page starts active.
            tab.window = pages[laptop.broswerWindows.Count] = Host.Add<Transform>(page, laptop.transform).gameObject;
            tab.window.SetActive(laptop.broswerWindows.Count == 0);
            laptop.broswerWindows.Add(tab);
        }
        laptop.resultsWindow = Host.Add<Transform>("Search suggestions", pages[0].transform).gameObject;
        laptop.searchSentenceTextField = Host.Add<Text>("Search box text", pages[0].transform);
        laptop.searchSentenceTextField.gameObject.SetActive(false);
        laptop.broswerCursor = Host.Add<Transform>("Search box cursor", pages[0].transform).gameObject;
        laptop.broswerAdressTextField = Host.Add<Text>("Address", laptop.transform);
        laptop.articlePanel = Host.Add<Transform>("Article", laptop.transform).gameObject;
        laptop.articlePanel.SetActive(false);
        laptop.articleTitle = Host.Add<Text>("Title", laptop.articlePanel.transform);
        laptop.articleText = Host.Add<Text>("Text", laptop.articlePanel.transform);
        laptop.sideObjective = Host.Add<Objective>("Article's side story", room);
        laptop.sideObjective.sideObjectiveId = 1;
        laptop.sideObjective.objectiveId = 2;
        laptop.actObjs.Add(Host.Add<Transform>("Car keys", room).gameObject);
        laptop.actObjs[0].SetActive(false);
        laptop.deacObjs.Add(Host.Add<Transform>("Laptop blockade", room).gameObject);
        // The screen's buttons, wired as the Inspector does.
        Button searchBox = LaptopButton("Search box", pages[0].transform, laptop.StartTyping);
        // The search button does two things in order: it sets the search page as the temporary
        // panel, then searches and shows the results page.
        Button search = LaptopButton("Search", pages[0].transform, () => laptop.SetTempioraryPanel(pages[0]), () => laptop.SearchSentenceAndEnableResults(pages[1]));
        Button article = LaptopButton("Article result", pages[1].transform, () => laptop.SetArticle(1), laptop.SetSideObjective);
        Button closeArticle = LaptopButton("Close article", laptop.articlePanel.transform, laptop.CloseArticleWindow);
        Button map = LaptopButton("Map result", pages[1].transform, () => laptop.EnablePanel(pages[2]), () => laptop.AddBroswerWindow(1));
        Button left = laptop.leftArrow.GetComponent<Button>(), right = laptop.rightArrow.GetComponent<Button>();
        left.onClick.AddListener(() => laptop.ChangeWindowByArrow(true));
        right.onClick.AddListener(() => laptop.ChangeWindowByArrow(false));
        Button point = LaptopButton("Map point", pages[2].transform, laptop.SelectedMapPoint);
        Button go = LaptopButton("Go there", laptop.mapAnim.transform, laptop.SetNewObjective);
        room.gameObject.SetActive(true);
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        GameLoop.Run(1f);
        // After one second the clock shows "10.20 PM" and neither arrow is shown.
        Assert.Equal("10.20 PM", laptop.timerTextField.text);
        Assert.False(laptop.leftArrow.activeSelf || laptop.rightArrow.activeSelf);

        // Clicking the laptop's mover starts the view; after 3.5 s the UI camera is in
        // perspective, the black screen got "Hide" and the screen is fully shown.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(3.5f);
        Assert.False(laptop.uiCamera.orthographic);
        Assert.Equal(new[] { "Hide" }, laptop.blackScreenAnim.Triggers);
        Assert.Equal(1f, laptop.GetComponent<CanvasGroup>().alpha);

        // Typing starts with sound; after 0.5 s the box shows "Roysto", and one second more
        // completes "Royston Park".
        searchBox.onClick.Invoke();
        GameLoop.Run(0.5f);
        Assert.True(laptop.typingAudio.isPlaying);
        Assert.Equal("Roysto", laptop.searchSentenceTextField.text);
        // Searching while typing is still going leaves the results page hidden.
        search.onClick.Invoke();
        Assert.False(pages[1].activeSelf);
        GameLoop.Run(1f);
        Assert.Equal("Royston Park", laptop.searchSentenceTextField.text);
        Assert.False(laptop.typingAudio.isPlaying);
        // After typing ends, search shows the results page with the map address and a left arrow
        // only, since it is the last tab open.
        search.onClick.Invoke();
        Assert.Equal(laptop.broswerMapAdress, laptop.broswerAdressTextField.text);
        Assert.True(pages[1].activeSelf);
        Assert.False(pages[0].activeSelf);
        Assert.True(laptop.leftArrow.activeSelf);
        Assert.False(laptop.rightArrow.activeSelf);

        // The article result opens article 1 and, one step later, the side story's name shows
        // "Story 1 point 2".
        article.onClick.Invoke();
        Assert.True(laptop.articlePanel.activeSelf);
        Assert.Equal("Article 1 title", laptop.articleTitle.text);
        Assert.Equal("Article 1 text", laptop.articleText.text);
        GameLoop.Step();
        Assert.Equal("Story 1 point 2", level.sideObjectives.textSideObjectiveName.text);
        closeArticle.onClick.Invoke();
        Assert.False(laptop.articlePanel.activeSelf);

        // The map result opens a third tab at the end, so no right arrow shows; the left arrow
        // steps back one tab at a time.
        map.onClick.Invoke();
        Assert.True(pages[2].activeSelf);
        Assert.False(pages[1].activeSelf);
        Assert.False(laptop.rightArrow.activeSelf);
        left.onClick.Invoke();
        Assert.True(pages[1].activeSelf);
        Assert.False(pages[2].activeSelf);
        Assert.True(laptop.leftArrow.activeSelf && laptop.rightArrow.activeSelf);
        left.onClick.Invoke();
        Assert.True(pages[0].activeSelf);
        Assert.False(laptop.leftArrow.activeSelf);
        // Two right clicks from the first tab lead back to the map, the last tab.
        right.onClick.Invoke();
        right.onClick.Invoke();
        Assert.True(pages[2].activeSelf);
        Assert.False(laptop.rightArrow.activeSelf);

        // The map point pops up "Show"; "Go there" sets objective 7, shows the car keys and
        // removes the blockade.
        point.onClick.Invoke();
        Assert.Equal(new[] { "Show" }, laptop.mapAnim.Triggers);
        go.onClick.Invoke();
        GameLoop.Step();
        Assert.Equal("Objective 7", level.mainObjectives.textMainObjectiveName.text);
        Assert.True(laptop.actObjs[0].activeSelf);
        Assert.False(laptop.deacObjs[0].activeSelf);
        // Half a second later the camera is back to orthographic and the screen hidden; 3.5 s more
        // reach plot 3 and end mover mode.
        GameLoop.Run(0.5f);
        Assert.True(laptop.uiCamera.orthographic);
        Assert.Equal(0f, laptop.GetComponent<CanvasGroup>().alpha);
        GameLoop.Run(3.5f);
        Assert.True(level.gameManager.ReachedPlot(3));
        Assert.False(level.gameManager.moverMode);
    }

    /// <summary>
    /// The stairs puzzle on the infinity stairs: one mechanism a floor, each 3 m to the right of the
    /// one before, reached through its mover; floor 1 has two dials, the others one. Floor 1 wants
    /// the tree, floor 2 the constellation, floor 3 the tree; every dial starts on the sword.
    /// </summary>
    static StairsPuzzleController StairsPuzzle(out StairsMechanism[] mechanisms, out List<StairsMechanismButton>[] dials)
    {
        // The mechanisms sit under a sleeping root woken only after all dials are wired.
        Transform floors = Room();
        StairsPuzzleController puzzle = Host.Add<AudioSource>("Stairs puzzle", floors).gameObject.AddComponent<StairsPuzzleController>();
        puzzle.GetComponent<AudioSource>().playOnAwake = false;
        puzzle.mask = ~0;
        // Each floor's settings object holds its correct symbol; `GetMechanismSettings(n)` is read
        // later by floor number 1 to 3.
        puzzle.mechanismOnFloor1 = new Mechasim { correctSymbol = Mechasim.CorrectSymbol.tree };
        puzzle.mechanismOnFloor2 = new Mechasim { correctSymbol = Mechasim.CorrectSymbol.constellation };
        puzzle.mechanismOnFloor3 = new Mechasim { correctSymbol = Mechasim.CorrectSymbol.tree };
        mechanisms = new StairsMechanism[3];
        dials = new List<StairsMechanismButton>[3];
        for (int floor = 0; floor < 3; floor++)
        {
            float x = 3f * floor;
            StairsMechanism mechanism = mechanisms[floor] = Host.Add<StairsMechanism>("Mechanism " + (floor + 1), floors);
            mechanism.stairsPuzzleController = puzzle;
            mechanism.floorId = floor + 1;
            mechanism.mover = Mover(new Vector3(x, 1.7f, 1.5f), new Vector3(x, 1.7f, 1.8f));
            dials[floor] = new List<StairsMechanismButton>();
            // Floor 1 gets two dials, 0.15 m apart, and the other floors one each.
            for (int i = 0; i < (floor == 0 ? 2 : 1); i++)
            {
                MeshRenderer dial = Part<MeshRenderer>("Dial", new Vector3(x + 0.15f * i, 1.7f, 2.2f), "Button", mechanism.transform);
                dial.material = Resources.Load<Material>("Materials/Dial");
                // Every dial starts at 270 degrees about x, the sword; the test expects one turn
                // to reach the tree and two the constellation.
                dial.transform.localEulerAngles = new Vector3(270f, 0f, 0f);
                dial.gameObject.AddComponent<AudioSource>().playOnAwake = false;
                dial.gameObject.AddComponent<Highlight>();
                StairsMechanismButton button = dial.gameObject.AddComponent<StairsMechanismButton>();
                button.stairMechanism = mechanism;
                dials[floor].Add(button);
            }
        }
        // Wake everything, then centre the mouse and let a second pass before the first input.
        floors.gameObject.SetActive(true);
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        GameLoop.Run(1f);
        return puzzle;
    }

    /// <summary>The player walks right to the floor's mechanism and looks at it through its mover.</summary>
    static void GoToFloor(LevelScene level, int floor)
    {
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        // Floor 0 is at x 0, so its walking loop never runs; floors 1 and 2 walk right until the
        // player passes x 3 or 6.
        GameLoop.Press(KeyCode.D);
        while (level.player.transform.position.x < 3f * floor) GameLoop.Step();
        GameLoop.Release(KeyCode.D);
        GameLoop.Run(0.5f);
        GameLoop.Tap(KeyCode.Mouse0);
        // The click lands on the floor's mover, and 3.5 s lets the camera reach it.
        GameLoop.Run(3.5f);
    }

    /// <summary>
    /// Each click turns the dial one step, with 0.6 s for the turn to finish before the next.
    /// </summary>
    static void TurnDial(LevelScene level, StairsMechanismButton dial, int turns)
    {
        for (int turn = 0; turn < turns; turn++)
        {
            Click(level.camera, dial.transform.position);
            GameLoop.Run(0.6f);
        }
    }

    /// <summary>The player leaves the mechanism's view.</summary>
    static void LeaveFloor()
    {
        // Escape leaves mover mode; 3.5 s lets the camera get back before walking on.
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(3.5f);
    }

    [Fact]
    public void WhenEveryFloorsDialsShowTheirSymbolTheStairsBecomeNormal()
    {
        var level = new LevelScene();
        InfinityStairsController stairs = Stairs();
        StairsPuzzleController puzzle = StairsPuzzle(out StairsMechanism[] mechanisms, out List<StairsMechanismButton>[] dials);
        Assert.False(stairs.startHoll.activeSelf);
        // Dials stay unclickable until the player is in the mechanism's view.
        Assert.False(dials[0][0].GetComponent<Collider>().enabled);
        Color ownColor = dials[0][0].GetComponent<MeshRenderer>().material.color;

        for (int floor = 0; floor < 3; floor++)
        {
            GoToFloor(level, floor);
            Assert.True(level.gameManager.moverMode);
            foreach (StairsMechanismButton dial in dials[floor])
            {
                Material look = dial.GetComponent<MeshRenderer>().material;
                // Hover highlights the dial; moving the mouse to the corner must give back its own
                // colour after turning.
                GameLoop.SetMousePosition(level.camera.WorldToScreenPoint(dial.transform.position));
                GameLoop.Step();
                Assert.Equal(dial.GetComponent<Highlight>().highlightColor, look.color);
                Assert.False(stairs.endHoll.activeSelf);
                // Floor 2 needs two turns for the constellation, the others one for the tree.
                TurnDial(level, dial, floor == 1 ? 2 : 1);
                GameLoop.SetMousePosition(Vector3.zero);
                GameLoop.Step();
                Assert.Equal(ownColor, look.color);
            }
            // Each dial's `positionNumber` must equal the symbol's enum value, which is how the
            // puzzle compares them.
            Assert.All(dials[floor], dial => Assert.Equal((int)puzzle.GetMechanismSettings(floor + 1).correctSymbol, dial.positionNumber));
            // On the third floor the player stays in view, since solving ends the view without
            // Escape.
            if (floor < 2) LeaveFloor();
            Assert.Equal(floor == 2, stairs.endHoll.activeSelf);
        }

        // Solving plays the puzzle's sound once, stacks all three segments back at i·addedYPos and
        // blocks their triggers.
        Assert.Equal(1, puzzle.GetComponent<AudioSource>().PlayCount);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(stairs.segments[i].transform.parent.gameObject.activeSelf);
            Assert.Equal(i * stairs.addedYPos, stairs.segments[i].transform.parent.position.y, 3);
            Assert.True(stairs.segments[i].triggerBlockade);
            Assert.False(mechanisms[i].mover.GetComponent<Collider>().enabled);
        }
        Assert.False(dials[2][0].GetComponent<Collider>().enabled);
        // 3.5 s after solving the player has left mover mode and the last mover stays off.
        GameLoop.Run(3.5f);
        Assert.False(level.gameManager.moverMode);
        Assert.False(mechanisms[2].mover.GetComponent<Collider>().enabled);
    }

    /// <summary>
    /// On floor 1 dial 0 is turned twice and dial 1 once, so they disagree; floors 2 and 3 are set
    /// right, yet the end hall stays hidden.
    /// </summary>
    [Fact]
    public void AFloorWhoseDialsDisagreeIsNotSetRight()
    {
        var level = new LevelScene();
        InfinityStairsController stairs = Stairs();
        StairsPuzzle(out _, out List<StairsMechanismButton>[] dials);

        GoToFloor(level, 0);
        TurnDial(level, dials[0][0], 1);
        TurnDial(level, dials[0][1], 1);
        TurnDial(level, dials[0][0], 1);
        LeaveFloor();
        GoToFloor(level, 1);
        TurnDial(level, dials[1][0], 2);
        LeaveFloor();
        GoToFloor(level, 2);
        TurnDial(level, dials[2][0], 1);

        // A single wrong floor keeps the stairs infinite: the end hall stays off.
        Assert.False(stairs.endHoll.activeSelf);
    }
}

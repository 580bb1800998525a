/*
 * Builds small scenes by hand (world items with parts, a diary, doors, locks, consoles and other
 * interactive objects) and drives them through GameLoop with simulated keys, mouse buttons, axes,
 * cursor positions and whole seconds of frames. Each test then asserts on what the level exposes:
 * the camera and its culling mask, the raycaster and player controller, the item panel and grid,
 * the item database, tip text, cursors, animator triggers and audio sources. Small static builders
 * put each object at a fixed spot on the line straight ahead of the player's start, or at x = 10
 * and x = 20 with the player moved there, so a click meets it. Saved inventory reaches the level
 * only through a GameSave written before the LevelScene is constructed, so saving must come first.
 * Where an animation would fire an event, the test calls that method itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every instance gets GameTest's fresh scene and its own temporary data path, so a save written
/// here is read only by the LevelScene of the same test.
/// </summary>
public class ItemTests : GameTest
{
    /// <summary>An object with a box collider at the position, as the scene holds it.</summary>
    static T Thing<T>(string name, Vector3 position, Transform parent = null) where T : Component
    {
        T thing = Host.Add<T>(name, parent);
        thing.transform.position = position;
        // A 0.3 m box is added only when the component brought no collider. Thing<BoxCollider>
        // therefore keeps a single box, and parts later shrink that box. The check relies on
        // Unity's bool conversion of a component.
        if (!thing.GetComponent<Collider>()) thing.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        return thing;
    }

    /// <summary>A world item 1.5 m in front of the player's eyes.</summary>
    static Item WorldItem(int id, bool toTake)
    {
        // At height 1.7 and 1.5 m along +z, the item's 0.3 m box sits on the line straight ahead
        // of the player's start, where a click is expected to land.
        Item item = Thing<Item>("Item " + id, new Vector3(0f, 1.7f, 1.5f));
        item.id = id;
        item.haveText = true;
        item.toTake = toTake;
        // The grid image is later expected to carry this resource's name, so "Items/3" must give a
        // sprite named "3".
        item.sprite = Resources.Load<Sprite>("Items/" + id);
        return item;
    }

    [Fact]
    public void AClickedItemIsViewedPutBackAndTakenIntoTheInventory()
    {
        var level = new LevelScene();
        Item item = WorldItem(3, true);
        // A 30° yaw gives the put-back step a rotation to restore, even after the view has tilted
        // the item.
        item.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        GameObject mesh = Host.Add<Transform>("Mesh", item.transform).gameObject;
        // Registering the mesh in children is what makes its layer switch between 8 and 9 in the
        // asserts below.
        item.children.Add(mesh);
        GameLoop.Run(1f);

        // One tap opens the view. The 1.5 s after it leave room for the item to travel toward the
        // camera.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        Assert.True(level.items.viewItemMode);
        Assert.Equal("Item 3", level.itemPanel.itemText.text);
        Assert.Equal(1f, level.itemPanel.coupleBtnsElementsGroups.alpha);
        // The item started 1.5 m from the eyes and is expected to end up 1.1 to 1.3 m from the
        // camera, about 0.2 to 0.4 m closer.
        Assert.InRange(Vector3.Distance(item.transform.position, level.camera.transform.position), 1.1f, 1.3f);
        // The item's meshes are on the layer that the main camera draws over the item camera's view.
        Assert.Equal(9, mesh.layer);
        // 1 << 9 is 512, so the main camera is expected to draw only layer 9, the layer the mesh
        // was just moved to.
        Assert.Equal(1 << 9, level.camera.cullingMask);
        Assert.False(level.ray.enabled);
        Assert.False(level.fpc.enabled);
        // Moving the mouse up with the right button held tips the item's top away.
        GameLoop.PressMouse(1);
        GameLoop.SetAxis("Mouse Y", 1f);
        GameLoop.Step();
        GameLoop.SetAxis("Mouse Y", 0f);
        GameLoop.ReleaseMouse(1);
        // up.z between 0.1 and 0.2 is a tilt of about 5.7° to 11.5° toward +z, because up.z is the
        // sine of that angle.
        Assert.InRange(item.transform.up.z, 0.1f, 0.2f);

        // Escape and 1.5 s should put the item back: within 1 cm of its start, yaw 30° again, mesh
        // on layer 8, ray and controller enabled.
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        Assert.False(level.items.viewItemMode);
        Assert.True(Vector3.Distance(item.transform.position, new Vector3(0f, 1.7f, 1.5f)) < 0.01f);
        Assert.Equal(30f, item.transform.eulerAngles.y, 1);
        Assert.Equal(8, mesh.layer);
        Assert.True(level.ray.enabled);
        Assert.True(level.fpc.enabled);
        Assert.False(level.itemPanel.coupleBtnsElementsGroups.gameObject.activeSelf);

        // The second click reopens the view, and E takes the item. Each step gets 1.5 s so both
        // transitions can finish.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        GameLoop.Tap(KeyCode.E);
        GameLoop.Run(1.5f);
        // A destroyed Unity object converts to false, so this checks that the taken world item was
        // destroyed.
        Assert.False(item);
        // A taken item is expected in both lists: owned, because it is held, and collected,
        // because it was ever picked up.
        Assert.Contains(3, level.itemsDB.ownedItems);
        Assert.Contains(3, level.itemsDB.collectedItems);
        CollectedItemOnGrid entry = level.itemPanel.takedItemGrid.GetComponentInChildren<CollectedItemOnGrid>();
        Assert.Equal(3, entry.id);
        Assert.Equal("3", entry.GetComponent<Image>().sprite.name);
        Assert.Equal(1f, level.itemPanel.gridItemGroup.alpha);
        Assert.True(level.ray.enabled);
    }

    /// <summary>A trigger zone for the player at x along the floor.</summary>
    static T Zone<T>(float x) where T : Component
    {
        // Unlike GameTest.Zone, this zone is active at once and is a 2 m cube centred at (x, 1,
        // 0). A player moved to (x, 0, 0) therefore stands inside it.
        T zone = Host.Add<T>(typeof(T).Name, null);
        zone.transform.position = new Vector3(x, 1f, 0f);
        BoxCollider box = zone.gameObject.AddComponent<BoxCollider>();
        box.size = new Vector3(2f, 2f, 2f);
        box.isTrigger = true;
        return zone;
    }

    static GameObject Prop(string name, bool active)
    {
        // The prop is a bare GameObject with no collider, so it never intercepts a click. Only its
        // active state is observed.
        var prop = new GameObject(name);
        prop.SetActive(active);
        return prop;
    }

    [Fact]
    public void SavedItemsAreOnTheGridAndTheChecksFollowWhatIsOwnedOrUsed()
    {
        // 5 and 6 are both collected but only 5 is owned. A collected id that is not owned counts
        // as used, which is the state the checks below depend on.
        var save = new GameSaveFile();
        save.CollectedItems.AddRange(new[] { 5, 6 });
        save.OwnedItems.Add(5);
        new GameSave().Save(save);
        var level = new LevelScene();
        // The check on used item 6 is expected to show its activatedObject and hide its
        // deactivatedObject.
        ItemChecker usedKey = Host.Add<ItemChecker>("Used key check", null);
        usedKey.itemId = 6;
        usedKey.activatedObject = Prop("Opened box", false);
        usedKey.deactivatedObject = Prop("Closed box", true);
        // The check on item 5, which is still owned and not used, gives no deactivatedObject and
        // expects activatedObject to stay hidden.
        ItemChecker ownedKey = Host.Add<ItemChecker>("Owned key check", null);
        ownedKey.itemId = 5;
        ownedKey.activatedObject = Prop("Opened drawer", false);
        // Walking into this zone at x = 10 is expected to take item 5 away from the owned list and
        // from the grid.
        DeleteItemOnTrigger taker = Zone<DeleteItemOnTrigger>(10f);
        taker.itemID = 5;
        // 7 was never collected, so this zone's hint is expected to appear.
        CheckCollectedItem notCollected = Zone<CheckCollectedItem>(20f);
        notCollected.neededItems.Add(7);
        notCollected.activatedObject = Prop("Hint", false);
        // 6 was collected, so this zone is expected to leave its hint hidden and to hide the shelf
        // key.
        CheckCollectedItem collected = Zone<CheckCollectedItem>(30f);
        collected.neededItems.Add(6);
        collected.activatedObject = Prop("Second hint", false);
        collected.dectivatedObject.Add(Prop("Key on the shelf", true));
        GameLoop.Run(1.2f);

        // Only owned items reach the grid, so 6 is absent. GetComponentInChildren returns the
        // first entry, which must be 5.
        CollectedItemOnGrid entry = level.itemPanel.takedItemGrid.GetComponentInChildren<CollectedItemOnGrid>();
        Assert.Equal(5, entry.id);
        Assert.Equal("5", entry.GetComponent<Image>().sprite.name);
        Assert.Equal(1f, level.itemPanel.gridItemGroup.alpha);
        Assert.True(usedKey.activatedObject.activeSelf);
        Assert.False(usedKey.deactivatedObject.activeSelf);
        Assert.False(ownedKey.activatedObject.activeSelf);

        // The player is placed at the centre of each zone in turn. Each zone gets 0.2 s of frames
        // so its trigger fires before the next move.
        foreach (float x in new[] { 10f, 20f, 30f })
        {
            level.player.transform.position = new Vector3(x, 0f, 0f);
            GameLoop.Run(0.2f);
        }
        // The grid entry found earlier is destroyed once the zone at x = 10 removes item 5.
        Assert.False(entry);
        Assert.DoesNotContain(5, level.itemsDB.ownedItems);
        Assert.True(notCollected.activatedObject.activeSelf);
        Assert.False(collected.activatedObject.activeSelf);
        Assert.False(collected.dectivatedObject[0].activeSelf);
    }

    /// <summary>A part of the item under it, at a local position on its front face.</summary>
    static T Part<T>(string name, Item item, Vector3 local, ItemPartCursor.CursorType cursor) where T : Component
    {
        // The part is made at the world origin under the item and then given its local position,
        // so it moves with the item into the view.
        T part = Thing<T>(name, Vector3.zero, item.transform);
        part.transform.localPosition = local;
        // Parts lie 0.1 m or more apart, and a 0.05 m box keeps each one separate from its
        // neighbours under the mouse.
        part.GetComponent<BoxCollider>().size = Vector3.one * 0.05f;
        // The ItemPart tag and the ItemPartCursor are what the view is expected to use to pick a
        // part and choose its cursor.
        part.gameObject.tag = "ItemPart";
        part.gameObject.AddComponent<ItemPartCursor>().cursorType = cursor;
        return part;
    }

    /// <summary>
    /// Points the mouse at the part through the item camera and clicks; returns the name of the
    /// cursor shown over it.
    /// </summary>
    static string Click(LevelScene level, Component part)
    {
        // In the view, the item is drawn through the item camera. Projecting through that camera
        // gives the part's screen point.
        GameLoop.SetMousePosition(level.itemCamera.WorldToScreenPoint(part.transform.position));
        // One frame of hovering comes before reading the cursor, so the cursor shown over the part
        // is the one read.
        GameLoop.Step();
        // Null means no custom cursor is set; the lid's first click relies on this.
        string cursor = Cursor.texture == null ? null : Cursor.texture.name;
        // A tap followed by a second of frames lets any opening or moving part finish before the
        // caller asserts.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1f);
        return cursor;
    }

    [Fact]
    public void InTheItemViewPartsShowTheirCursorOpenUnlockAndComeOffAsItems()
    {
        var level = new LevelScene();
        Item box = WorldItem(10, false);
        // haveText is false, so this test does not depend on the panel text.
        box.haveText = false;
        // The box is 0.3 m deep, so its front face is at local z = -0.15. Parts at -0.16 sit 1 cm
        // in front of it, facing the player.
        ItemPart padlock = Part<ItemPart>("Padlock", box, new Vector3(-0.1f, 0f, -0.16f), ItemPartCursor.CursorType.padlock);
        padlock.canOpen = true;
        padlock.addedRot = new Vector3(0f, 0f, 90f);
        ItemPart lid = Part<ItemPart>("Lid", box, new Vector3(0f, 0.1f, -0.16f), ItemPartCursor.CursorType.move);
        lid.addedPos = new Vector3(0f, 0.05f, 0f);
        lid.sfxSource = lid.gameObject.AddComponent<AudioSource>();
        // The padlock holds the lid. The lid's collider is expected to stay off until the padlock
        // is opened.
        padlock.unlockedItem = lid;
        ItemPart key = Part<ItemPart>("Key", box, new Vector3(0.1f, -0.1f, -0.16f), ItemPartCursor.CursorType.hand);
        key.putDown = true;
        // putDownItem and putDownPos decide where the key is expected to land once it has been
        // taken off and the view is closed.
        key.putDownItem = box;
        key.putDownPos = new Vector3(2f, 1f, 2f);
        // The key is also an Item with id 4, so taking it off turns it into the item being viewed.
        Item keyItem = key.gameObject.AddComponent<Item>();
        keyItem.id = 4;
        keyItem.toTake = true;
        // The drawer part plays its list of animations. Here the list has one slide of -0.05 m
        // along z.
        ItemPartAniamtionsController drawer = Part<ItemPartAniamtionsController>("Drawer", box, new Vector3(-0.1f, -0.1f, -0.16f),
            ItemPartCursor.CursorType.loupe);
        ItemPartAnimation slide = drawer.gameObject.AddComponent<ItemPartAnimation>();
        slide.addedPos = new Vector3(0f, 0f, -0.05f);
        drawer.animations.Add(slide);
        GameLoop.Run(1f);
        Assert.False(lid.GetComponent<Collider>().enabled);

        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        // The locked lid shows no cursor, and clicking it does nothing.
        Assert.Null(Click(level, lid));
        Assert.False(lid.opened);
        // Opening the padlock turns it by its addedRot of 90° about z and frees the lid.
        Assert.Equal("Padlock", Click(level, padlock));
        Assert.Equal(90f, padlock.transform.localEulerAngles.z, 1);
        Assert.Equal("ItemPart", lid.tag);
        // PlayCount is read before the click, so the check counts exactly the one play the opening
        // adds.
        int plays = lid.sfxSource.PlayCount;
        Assert.Equal("Move", Click(level, lid));
        Assert.True(lid.opened);
        // Opening adds addedPos to the lid's local position: 0.1 + 0.05 = 0.15.
        Assert.Equal(0.15f, lid.transform.localPosition.y, 3);
        Assert.Equal(plays + 1, lid.sfxSource.PlayCount);
        // A second click closes the lid, taking addedPos away again: 0.15 - 0.05 = 0.1.
        Click(level, lid);
        Assert.Equal(0.1f, lid.transform.localPosition.y, 3);
        Assert.Equal("Loupe", Click(level, drawer));
        // The drawer slides by its animation's addedPos: -0.16 + (-0.05) = -0.21. The next click
        // returns it to -0.16.
        Assert.Equal(-0.21f, drawer.transform.localPosition.z, 3);
        Click(level, drawer);
        Assert.Equal(-0.16f, drawer.transform.localPosition.z, 3);

        // Clicking the key is expected to lift it out of the box: no parent, set as the viewed
        // item, and tagged Item. The box goes back to its world place.
        Assert.Equal("Hand", Click(level, key));
        Assert.Null(key.transform.parent);
        Assert.Same(key.gameObject, level.items.currentItem);
        Assert.Equal("Item", key.tag);
        Assert.True(Vector3.Distance(box.transform.position, new Vector3(0f, 1.7f, 1.5f)) < 0.01f);
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        // On Escape the key is expected at its putDownPos (2, 1, 2), not at the box.
        Assert.True(Vector3.Distance(key.transform.position, key.putDownPos) < 0.01f);
        Assert.True(level.ray.enabled);
    }

    [Fact]
    public void TurningThePuzzlePartsToTheirSolvedAngleOpensTheItem()
    {
        var level = new LevelScene();
        Item casket = WorldItem(11, false);
        ItemPuzzle puzzle = casket.gameObject.AddComponent<ItemPuzzle>();
        // solvedCount of 2 means both rings must be solved before the puzzle opens.
        puzzle.solvedCount = 2;
        // The lid starts at local y = 0.15 and is expected to rise by addedPos 0.1 when the puzzle
        // is solved.
        ItemPartAnimation lid = Thing<ItemPartAnimation>("Lid", Vector3.zero, casket.transform);
        lid.transform.localPosition = new Vector3(0f, 0.15f, 0f);
        lid.addedPos = new Vector3(0f, 0.1f, 0f);
        puzzle.itemPartsAnimation.Add(lid);
        var rings = new ItemPuzzlePart[2];
        for (int i = 0; i < 2; i++)
        {
            rings[i] = Thing<ItemPuzzlePart>("Ring " + i, Vector3.zero, casket.transform);
            rings[i].transform.localPosition = new Vector3(i * 0.1f - 0.05f, 0f, -0.16f);
            // Ring 0 starts at z = 270° and ring 1 at 180°.
            rings[i].transform.localEulerAngles = new Vector3(0f, 0f, 270f - 90f * i);
            rings[i].GetComponent<BoxCollider>().size = Vector3.one * 0.05f;
            rings[i].tag = "ItemPart";
            rings[i].itemPuzzle = puzzle;
            // Each click on a ring adds 90° about z.
            rings[i].addedRot = new Vector3(0f, 0f, 90f);
        }
        GameLoop.Run(1f);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);

        // Ring 1 goes 180 → 270, then ring 0 goes 270 → 360, which equals 0.
        Click(level, rings[1]);
        Click(level, rings[0]);
        // With only one ring at 0°, ring 0 still exists and the lid has not moved.
        Assert.True(rings[0]);
        Assert.Equal(0.15f, lid.transform.localPosition.y, 3);
        // Ring 1 goes 270 → 0, so both rings now read 0°.
        Click(level, rings[1]);
        // Solving is expected to destroy both rings and lift the lid to 0.15 + 0.1 = 0.25.
        Assert.False(rings[0]);
        Assert.False(rings[1]);
        Assert.False(rings[1].GetComponent<Collider>());
        Assert.Equal(0.25f, lid.transform.localPosition.y, 3);
    }

    [Fact]
    public void TheDiaryOpensTurnsItsPagesBothWaysAndGoesBackOnTheDesk()
    {
        var level = new LevelScene();
        DiaryBookController diary = Host.Add<DiaryBookController>("Diary", null);
        diary.changePageAudio = diary.gameObject.AddComponent<AudioSource>();
        diary.changePageAudio.clip = Resources.Load<AudioClip>("Audio/Page");
        // The page-turn collider controller's two methods are called in the loop below, where a
        // turn's animation events would come.
        BookPageColliderController turn = diary.gameObject.AddComponent<BookPageColliderController>();
        turn.bookController = diary;
        Vector3 desk = new Vector3(0f, 1.7f, 1.5f);
        BookElement cover = Thing<BookElement>("Cover", desk, diary.transform);
        cover.controller = diary;
        cover.myCollider = cover.GetComponent<Collider>();
        cover.textId = 12;
        cover.animators.Add(cover.gameObject.AddComponent<Animator>());
        // The open diary is an inactive Item at the desk. Clicking the cover is expected to make
        // it the viewed item.
        cover.pivot = Thing<Item>("Open diary", desk, diary.transform).gameObject;
        cover.pivot.SetActive(false);
        cover.bookElements = Host.Add<Transform>("Pages", diary.transform).gameObject;
        for (int i = 0; i < 3; i++)
        {
            // The three pages lie at x = -0.1, 0 and 0.1, and 0.2 m nearer the player than the
            // cover.
            BookElement page = Thing<BookElement>("Page " + i, desk + new Vector3(i * 0.1f - 0.1f, 0f, -0.2f), cover.bookElements.transform);
            page.type = BookElement.Type.page;
            page.pageId = i;
            page.textId = 13 + i;
            page.controller = diary;
            page.tag = "BookElement";
            page.GetComponent<BoxCollider>().size = Vector3.one * 0.05f;
            // Page 1 sits on the centre line in front of the cover. With page colliders off, the
            // first click meets the cover.
            page.GetComponent<Collider>().enabled = false;
            page.animators.Add(page.gameObject.AddComponent<Animator>());
            diary.bookElements.Add(page);
        }
        // Page 0 carries main objective 2. Reaching it is checked once the pages are enabled.
        Objective objective = diary.bookElements[0].objective = diary.bookElements[0].gameObject.AddComponent<Objective>();
        objective.mainObjective = true;
        objective.objectiveId = 2;
        GameLoop.Run(1f);

        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1.5f);
        // Opening is expected to reparent the pages under the open diary and to show the cover's
        // text 12.
        Assert.Same(cover.pivot, level.items.currentItem);
        Assert.Same(cover.pivot.transform, cover.bookElements.transform.parent);
        Assert.Equal("Item 12", level.itemPanel.itemText.text);
        Assert.Equal(new[] { "Open" }, cover.animators[0].Triggers);
        // The end of the opening animation.
        cover.EnablePages();
        cover.EnableColliders();
        cover.EnableColliderFirst();
        GameLoop.Run(0.1f);
        Assert.True(GameManager._instance.ReachedObjective(2));

        // Forward to the last page, then back to the first; a turn's animation locks the pages.
        string[] texts = { "Item 14", "Item 15", "Item 15", "Item 15", "Item 14", "Item 13" };
        // The expected collider states after each turn. After t = 2, for example, only page 2 can
        // be clicked: { false, false, true }.
        bool[][] clickable = { new[] { true, true, false }, new[] { false, true, true }, new[] { false, false, true },
            new[] { false, true, true }, new[] { true, true, false }, new[] { true, false, false } };
        int[] turned = { 0, 1, 2, 2, 1, 0 };
        for (int t = 0; t < turned.Length; t++)
        {
            Click(level, diary.bookElements[turned[t]]);
            // Disable then enable stands for the start and end of a turn's animation. The locks
            // must be released before the next click.
            turn.DisableCollider();
            turn.EnableColldier();
            Assert.Equal(t < 3 ? "Move" : "Close", diary.bookElements[turned[t]].animators[0].Triggers[t < 3 ? 0 : 1]);
            Assert.Equal(texts[t], level.itemPanel.itemText.text);
            // ConvertAll reads each page's collider state in list order so it can be compared with
            // that turn's row.
            Assert.Equal(clickable[t], diary.bookElements.ConvertAll(page => page.myCollider.enabled).ToArray());
        }
        Assert.Equal(2, cover.pivot.GetComponent<Item>().id);
        // One page sound per turn: six turns give six one-shots.
        Assert.Equal(6, diary.changePageAudio.OneShots.Count);
        // The objective sound plays once, even though page 0 comes back into view on the last
        // turn.
        Assert.Single(level.mainObjectives.GetComponent<AudioSource>().OneShots);

        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(1.5f);
        Assert.True(Vector3.Distance(cover.pivot.transform.position, desk) < 0.01f);
        // The absolute value of the dot product is used because q and -q give the same rotation.
        // Above 0.9999 means the diary is back at Euler(-90, 180, 90).
        Assert.True(Mathf.Abs(Quaternion.Dot(Quaternion.Euler(-90f, 180f, 90f), cover.pivot.transform.rotation)) > 0.9999f);
        Assert.True(level.ray.enabled);
    }

    static AudioSource Sound(string name, Transform parent)
    {
        // Each sound is a child AudioSource with the clip "Audio/" plus its name. Its place among
        // the parent's children can matter, as for the door.
        AudioSource sound = Host.Add<AudioSource>(name, parent);
        sound.clip = Resources.Load<AudioClip>("Audio/" + name);
        return sound;
    }

    /// <summary>
    /// A door 1.5 m ahead of the player, hinged so that it opens about its local z axis: its
    /// handle's press and release sounds, when it has them, are its first two children, as Door reads them.
    /// </summary>
    static Door SwingDoor(Vector3 position, bool handleSounds = true)
    {
        // The Rigidbody comes first, so Thing adds the box collider that is then resized to a 1 ×
        // 2 × 0.1 m door.
        Door door = Thing<Rigidbody>("Door", position).gameObject.AddComponent<Door>();
        door.GetComponent<BoxCollider>().size = new Vector3(1f, 2f, 0.1f);
        door.tag = "Door";
        if (handleSounds)
        {
            // These must be created before the handle so they become children 0 and 1.
            Sound("Handle down", door.transform);
            Sound("Handle up", door.transform);
        }
        door.handle = Host.Add<Transform>("Handle", door.transform).gameObject;
        door.handleDir = Door.HandleDirection.z;
        // The handle is expected at 45° about z while pressed and back at 0° on release.
        door.handleAngle = new Vector2(0f, 45f);
        return door;
    }

    [Fact]
    public void AClickPressesTheHandleAndHoldingDragsADoorOrDrawerWithASoundThatFollowsItsSpeed()
    {
        var level = new LevelScene();
        // The door's centre is at height 1 and the door is 2 m tall, so the eye line at 1.7 meets
        // it.
        Door door = SwingDoor(new Vector3(0f, 1f, 1.5f));
        Rigidbody body = door.GetComponent<Rigidbody>();
        DoorSound creak = door.gameObject.AddComponent<DoorSound>();
        creak.closeSound = Sound("Door closed", door.transform);
        // The creak plays from the AudioSource on the door object itself, not from one of its
        // child sources.
        AudioSource creakSound = door.GetComponent<AudioSource>();
        creakSound.clip = Resources.Load<AudioClip>("Audio/Creak");
        AudioSource handleDown = door.transform.GetChild(0).GetComponent<AudioSource>();
        AudioSource handleUp = door.transform.GetChild(1).GetComponent<AudioSource>();
        GameLoop.Run(1f);

        // The mouse button is held for 0.8 s. That is long enough for the handle to turn and for
        // dragging to begin.
        GameLoop.PressMouse(0);
        GameLoop.Run(0.8f);
        Assert.Equal(45f, door.handle.transform.localEulerAngles.z, 1);
        Assert.True(handleDown.isPlaying);
        Assert.True(level.ray.dragging);
        Assert.False(level.fpc.cameraIsLooking);
        // The drag uses a SpringJoint on an object found by the name "Rigidbody dragger". The same
        // joint is reused for the drawer below.
        SpringJoint spring = GameObject.Find("Rigidbody dragger").GetComponent<SpringJoint>();
        Assert.Same(body, spring.connectedBody);
        // The spring pulls the door open, as the engine's physics would.
        door.transform.localEulerAngles = new Vector3(0f, 0f, 30f);
        body.velocity = new Vector3(0.5f, 0f, 0f);
        GameLoop.Step();
        Assert.True(creakSound.isPlaying);
        // The two expected volumes fit 3·v²: 3 × 0.5² = 0.75, and on the next Step 3 × 0.4² =
        // 0.48.
        Assert.Equal(0.75f, creakSound.volume, 3);
        body.velocity = new Vector3(0.4f, 0f, 0f);
        GameLoop.Step();
        Assert.Equal(0.48f, creakSound.volume, 3);

        // Release is expected to free the joint, restore the camera look and drag 0, and swap the
        // handle-down sound for handle-up.
        GameLoop.ReleaseMouse(0);
        GameLoop.Run(0.8f);
        Assert.False(level.ray.dragging);
        Assert.True(level.fpc.cameraIsLooking);
        Assert.Null(spring.connectedBody);
        Assert.Equal(0f, body.drag);
        Assert.Equal(0f, door.handle.transform.localEulerAngles.z, 1);
        Assert.True(handleUp.isPlaying);
        Assert.False(handleDown.isPlaying);
        // It swings shut.
        door.transform.localEulerAngles = Vector3.zero;
        body.velocity = new Vector3(0.2f, 0f, 0f);
        GameLoop.Step();
        Assert.True(creak.closeSound.isPlaying);
        Assert.False(creakSound.isPlaying);

        // A drawer slides out with a sound of its own.
        Rigidbody drawer = Thing<Rigidbody>("Drawer", new Vector3(10f, 1.7f, 1f));
        drawer.gameObject.AddComponent<DrawerSound>();
        AudioSource slide = drawer.GetComponent<AudioSource>();
        slide.clip = Resources.Load<AudioClip>("Audio/Drawer");
        // One Step after moving lets the view follow the player before the press.
        level.player.transform.position = new Vector3(10f, 0f, 0f);
        GameLoop.Step();
        GameLoop.PressMouse(0);
        GameLoop.Step();
        Assert.Same(drawer, spring.connectedBody);
        drawer.velocity = new Vector3(0f, 0f, -0.5f);
        GameLoop.Step();
        Assert.True(slide.isPlaying);
        // The drawer's sound follows the same rule as the door: 0.5 m/s gives 0.75.
        Assert.Equal(0.75f, slide.volume, 3);
        GameLoop.ReleaseMouse(0);
        drawer.velocity = Vector3.zero;
        GameLoop.Step();
        Assert.Null(spring.connectedBody);
        Assert.False(slide.isPlaying);

        // A door whose only child is its handle presses it without sounds.
        Door bare = SwingDoor(new Vector3(20f, 1f, 1.5f), false);
        ClickFrom(level, 20f, true);
        GameLoop.Run(0.8f);
        Assert.Equal(45f, bare.handle.transform.localEulerAngles.z, 1);
        GameLoop.ReleaseMouse(0);
    }

    /// <summary>Puts the player at x, facing along +z, and clicks (or holds) on what the view's centre meets.</summary>
    static void ClickFrom(LevelScene level, float x, bool hold = false)
    {
        level.player.transform.position = new Vector3(x, 0f, 0f);
        // One Step lets the view settle at the new position before the button goes down, and
        // another lets the press be seen.
        GameLoop.Step();
        GameLoop.PressMouse(0);
        GameLoop.Step();
        if (!hold) GameLoop.ReleaseMouse(0);
    }

    [Fact]
    public void ALockedDoorSaysSoOrOpensWithTheNeededItemWhichIsUsedUp()
    {
        // Item 7 is saved as owned before the level exists, so the level loads it.
        SaveOwned(7);
        var level = new LevelScene();
        Door closed = SwingDoor(new Vector3(0f, 1f, 1.5f));
        // A LockedDoor of the default type is expected to refuse the click, keep the body
        // kinematic and not start a drag.
        closed.gameObject.AddComponent<LockedDoor>();
        Door locked = SwingDoor(new Vector3(10f, 1f, 1.5f));
        // Turned 90° about y, this door's starting angle is 90°, above the zCon of 85 used below.
        locked.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        LockedDoor lockedDoor = locked.gameObject.AddComponent<LockedDoor>();
        lockedDoor.type = LockedDoor.Type.neededItem;
        lockedDoor.neededItemId = 7;
        lockedDoor.audioSource = Sound("Unlock", locked.transform);
        DoorSound2 sounds = locked.gameObject.AddComponent<DoorSound2>();
        sounds.zCon = 85f;
        sounds.open = Sound("Door open", locked.transform);
        sounds.close = Sound("Door close", locked.transform);
        // The gate's animator stays off until a click is expected to switch it on.
        DoorWithAnimation gate = Thing<DoorWithAnimation>("Gate", new Vector3(20f, 1.7f, 1.5f));
        gate.tag = "Door";
        gate.doorAnimator = gate.gameObject.AddComponent<Animator>();
        gate.doorAnimator.enabled = false;
        GameLoop.Run(1.2f);

        ClickFrom(level, 0f);
        Assert.Equal("The door is locked", level.tipBox.tipBox.text);
        Assert.True(closed.GetComponent<Rigidbody>().isKinematic);
        Assert.False(level.ray.dragging);
        GameLoop.Run(0.5f);
        // Even a locked door turns its handle to 45° within 0.5 s.
        Assert.Equal(45f, closed.handle.transform.localEulerAngles.z, 1);

        // Holding the click is expected to unlock the door, play the unlock sound and use item 7
        // up, all within this one press.
        ClickFrom(level, 10f, true);
        Assert.Equal("The door is unlocked", level.tipBox.tipBox.text);
        Assert.True(lockedDoor.audioSource.isPlaying);
        Assert.DoesNotContain(7, level.itemsDB.ownedItems);
        // The grid entry is expected gone only after one more Step.
        GameLoop.Step();
        Assert.Null(level.itemPanel.takedItemGrid.GetComponentInChildren<CollectedItemOnGrid>());
        // The LockedDoor component is removed and the body freed, so the same press continues as a
        // drag.
        Assert.Null(locked.GetComponent<LockedDoor>());
        Assert.False(locked.GetComponent<Rigidbody>().isKinematic);
        Assert.True(level.ray.dragging);
        // From 90°, a turn to 60° goes below the zCon of 85, and 86° goes back above it. Each
        // crossing is expected to give exactly one one-shot: open, then close.
        locked.transform.eulerAngles = new Vector3(0f, 60f, 0f);
        GameLoop.Step();
        locked.transform.eulerAngles = new Vector3(0f, 86f, 0f);
        GameLoop.Step();
        Assert.Equal(new[] { sounds.open.clip }, sounds.open.OneShots);
        Assert.Equal(new[] { sounds.close.clip }, sounds.close.OneShots);
        GameLoop.ReleaseMouse(0);

        ClickFrom(level, 20f);
        Assert.True(gate.doorAnimator.enabled);
        // The animated gate is expected to start its animator and switch off its collider, so it
        // is not clicked again.
        Assert.False(gate.GetComponent<Collider>().enabled);
    }

    static GameObject BoltSpot(string name, Vector3 position, bool active)
    {
        // Thing<BoxCollider> keeps this box as the spot's only collider, 0.3 m on each side.
        BoxCollider spot = Thing<BoxCollider>(name, position);
        spot.tag = "Bolt";
        spot.gameObject.SetActive(active);
        return spot.gameObject;
    }

    [Fact]
    public void TheBoltOpensTheDoorThatSlamsLockedBehindThePlayerUntilTheMagnetOpensIt()
    {
        SaveOwned(9);
        var level = new LevelScene();
        Door door = SwingDoor(new Vector3(0f, 1f, 2f));
        LockedDoor boltLock = door.gameObject.AddComponent<LockedDoor>();
        // The bolt at z = 1 is nearer than the door at z = 2, so the first click meets the bolt.
        BoltController bolt = Thing<AudioSource>("Bolt", new Vector3(0f, 1.7f, 1f)).gameObject.AddComponent<BoltController>();
        bolt.tag = "Bolt";
        // -1 sets every bit of the mask, so every layer is included in the bolt's ray.
        bolt.itemMask = -1;
        bolt.bolt = Host.Add<Transform>("Bar", bolt.transform);
        bolt.openedPosition = Host.Add<Transform>("Opened", bolt.transform);
        bolt.openedPosition.localPosition = new Vector3(0.3f, 0f, 0f);
        bolt.door = door.gameObject;
        bolt.lockedDoor = boltLock;
        // Both magnet spots are at the same place, z = 5. Only the first starts active, so the
        // first click there meets it.
        bolt.magnesPlace1 = BoltSpot("Magnet place", new Vector3(0f, 1.7f, 5f), true);
        bolt.magnesPlace2 = BoltSpot("Magnet on the lock", new Vector3(0f, 1.7f, 5f), false);
        bolt.magnes = Host.Add<Animator>("Magnet", null).gameObject;
        bolt.magnes.GetComponent<Animator>().enabled = false;
        bolt.magnes.SetActive(false);
        // The slam zone is moved to (0, 1, 4), beyond the door, where the player is placed after
        // walking through.
        BoltTriggerEvent slam = Zone<BoltTriggerEvent>(0f);
        slam.transform.position = new Vector3(0f, 1f, 4f);
        slam.door = door.transform;
        GameObject npc = Host.Add<Transform>("NPC", slam.transform).gameObject;
        npc.SetActive(false);
        slam.npcTakingTime = 1f;
        slam.doorClip = Sound("Door slam", slam.transform);
        // The bolt's clicks go through the mouse position, so the mouse is put at the centre of
        // the screen, on the same line as the view.
        GameLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
        GameLoop.Run(1f);

        GameLoop.Tap(KeyCode.Mouse0);
        // While the bolt moves, the door is expected to be untagged. After 0.5 s it is tagged Door
        // again, unlocked and free.
        Assert.Equal("Untagged", door.tag);
        GameLoop.Run(0.5f);
        Assert.True(bolt.openedPosition.position == bolt.bolt.position);
        Assert.Null(door.GetComponent<LockedDoor>());
        Assert.False(door.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal("Door", door.tag);

        // The player pushes the door open and walks in; it slams shut behind, locked.
        door.transform.eulerAngles = new Vector3(0f, 300f, 0f);
        level.player.transform.position = new Vector3(0f, 0f, 4f);
        GameLoop.Run(0.8f);
        Assert.True(Mathf.Abs(Quaternion.Dot(Quaternion.identity, door.transform.rotation)) > 0.9999f);
        Assert.True(slam.doorClip.isPlaying);
        Assert.True(door.GetComponent<LockedDoor>());
        Assert.True(door.GetComponent<Rigidbody>().isKinematic);
        // The NPC appears after npcTakingTime of 1 s. After 0.8 + 0.5 s it is expected to be
        // active.
        GameLoop.Run(0.5f);
        Assert.True(npc.activeSelf);

        // The first click on the magnet place uses item 9, hides the place and shows the magnet.
        GameLoop.Tap(KeyCode.Mouse0);
        Assert.False(bolt.magnesPlace1.activeSelf);
        Assert.True(bolt.magnes.activeSelf);
        Assert.DoesNotContain(9, level.itemsDB.ownedItems);
        // The second click is expected to start the magnet's animator and unlock the door again.
        GameLoop.Tap(KeyCode.Mouse0);
        Assert.True(bolt.magnes.GetComponent<Animator>().enabled);
        Assert.Null(door.GetComponent<LockedDoor>());
        Assert.False(door.GetComponent<Rigidbody>().isKinematic);
        // After 1.1 s the bolt is expected to be destroyed, and the second magnet spot's collider
        // switched off.
        GameLoop.Run(1.1f);
        Assert.False(bolt);
        Assert.False(bolt.magnesPlace2.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void TheCarDoorTakesTheCarKeyAndLoadsTheNextLevel()
    {
        SaveOwned(8);
        var level = new LevelScene();
        CarDoor car = Thing<CarDoor>("Car door", new Vector3(0f, 1.7f, 1.5f));
        car.tag = "Plot";
        car.mainCam = level.camera;
        // -1 includes every layer in the car door's ray.
        car.mask = -1;
        car.neededItemId = 8;
        car.sceneLoader = car.gameObject.AddComponent<SceneLoader>();
        car.sceneLoader.type = SceneLoader.Type.none;
        car.sceneLoader.loadedLevelName = "3_Ogrod";
        GameLoop.Run(1f);

        // The first click is expected to use key 8 and untag the car door, so it is no longer
        // treated as a plot object.
        GameLoop.Tap(KeyCode.Mouse0);
        Assert.DoesNotContain(8, level.itemsDB.ownedItems);
        Assert.Equal("Untagged", car.tag);
        // After the second click and 2.1 s, the level is expected to request the loading-screen
        // scene and save the next level's name in PlayerPrefsSettings.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(2.1f);
        Assert.Equal(new[] { "0_LoadingScreen" }, SceneManager.Requests);
        Assert.Equal("3_Ogrod", new PlayerPrefsSettings().GetSavedLevel());
    }

    static void SaveOwned(params int[] ids)
    {
        var save = new GameSaveFile();
        // Each id goes into both lists, so it counts as held and not yet used; a collected id that
        // is not owned counts as used.
        save.OwnedItems.AddRange(ids);
        save.CollectedItems.AddRange(ids);
        new GameSave().Save(save);
    }

    /// <summary>A console at x with its key (or lever) as child 0, just in front of it.</summary>
    static ConsoleController Console(float x, ConsoleController.Type type)
    {
        ConsoleController console = Thing<ConsoleController>("Console", new Vector3(x, 1.7f, 1.5f));
        console.type = type;
        console.tag = "Console";
        // The key sits 0.2 m in front of the console on the same line. Its small 0.1 m box is hit
        // first once it is shown.
        Thing<Transform>("Key", new Vector3(x, 1.7f, 1.3f), console.transform).GetComponent<BoxCollider>().size = Vector3.one * 0.1f;
        return console;
    }

    [Fact]
    public void WithTheNeededItemAThingShowsItsCursorAndAClickStartsItAndUsesTheItemUp()
    {
        SaveOwned(5, 6);
        var level = new LevelScene();
        ConsoleController console = Console(0f, ConsoleController.Type.single);
        console.neededItemId = 5;
        console.animator = console.gameObject.AddComponent<Animator>();
        AnimatedObject cupboard = Thing<AnimatedObject>("Cupboard", new Vector3(10f, 1.7f, 1.5f));
        cupboard.neededItemId = 6;
        cupboard.triggerName = "Open";
        cupboard.animator = Host.Add<Animator>("Cupboard animation", cupboard.transform);
        cupboard.animator.gameObject.SetActive(false);
        GameLoop.Run(1f);
        Transform key = console.transform.GetChild(0);
        // The key starts hidden. With item 5 owned, the console is expected to show the "Hand
        // move" cursor.
        Assert.False(key.gameObject.activeSelf);
        Assert.Equal("Hand move", level.cursor.cursorImg.sprite.name);

        // The first tap is expected to show the key and use item 5. The second tap turns it about
        // 180° and fires Open.
        GameLoop.Tap(KeyCode.Mouse0);
        Assert.True(key.gameObject.activeSelf);
        Assert.DoesNotContain(5, level.itemsDB.ownedItems);
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(0.6f);
        Assert.Equal(new[] { "Open" }, console.animator.Triggers);
        Assert.InRange(key.localEulerAngles.y, 170f, 190f);
        // The used console loses its Console tag, so it no longer reacts to clicks.
        Assert.Equal("Untagged", console.tag);

        level.player.transform.position = new Vector3(10f, 0f, 0f);
        GameLoop.Step();
        // For the cupboard, the expected cursor is Loupe.
        Assert.Equal("Loupe", level.cursor.cursorImg.sprite.name);
        // A single tap is expected to activate the animation object, fire Open, switch off the
        // collider and use item 6.
        GameLoop.Tap(KeyCode.Mouse0);
        Assert.True(cupboard.animator.gameObject.activeSelf);
        Assert.Equal(new[] { "Open" }, cupboard.animator.Triggers);
        Assert.False(cupboard.GetComponent<Collider>().enabled);
        Assert.DoesNotContain(6, level.itemsDB.ownedItems);
        GameLoop.Step();
        Assert.Null(level.itemPanel.takedItemGrid.GetComponentInChildren<CollectedItemOnGrid>());
    }

    [Fact]
    public void ALeverTurnsThePlatformToItsAngleAndTurnsTheOtherLeversBack()
    {
        var level = new LevelScene();
        TripleConsoleController triple = Host.Add<TripleConsoleController>("Platform controller", null);
        triple.platform = Host.Add<Transform>("Platform", null);
        triple.connectedPart = Host.Add<Transform>("Pipes", null);
        triple.particle = Host.Add<ParticleSystem>("Steam", null);
        triple.audioSourceStartEnd = Sound("Platform", triple.transform);
        triple.audioSourceLoop = Sound("Platform loop", triple.transform);
        triple.startAudio = Resources.Load<AudioClip>("Audio/Platform start");
        triple.endAudio = Resources.Load<AudioClip>("Audio/Platform end");
        for (int i = 0; i < 3; i++)
        {
            // Levers stand at x = 0, 10 and 20, with target yaws of 100°, 200° and 300°. Only the
            // first lever has pipes.
            ConsoleController lever = Console(i * 10f, ConsoleController.Type.quadruple);
            lever.enableAtStart = true;
            lever.gameObject.AddComponent<AudioSource>();
            lever.tripleConsoleController = triple;
            lever.platformTargetRotation = new Vector3(0f, 100f * (i + 1), 0f);
            lever.pipesExists = i == 0;
            triple.consoleControllers.Add(lever);
        }
        GameLoop.Run(1f);
        ConsoleController first = triple.consoleControllers[0], second = triple.consoleControllers[1];

        GameLoop.Tap(KeyCode.Mouse0);
        // At the start of the turn, the pipes are expected to be hidden and parented to the
        // platform so they turn with it.
        Assert.False(triple.connectedPart.gameObject.activeSelf);
        Assert.Same(triple.platform, triple.connectedPart.parent);
        GameLoop.Run(2.5f);
        // After 2.5 s the platform reaches lever 0's 100°. The pipes reappear, steam plays, and
        // start then end are each played once.
        Assert.Equal(100f, triple.platform.localEulerAngles.y, 2);
        Assert.InRange(first.transform.GetChild(0).localEulerAngles.y, 170f, 190f);
        Assert.Equal("Untagged", first.tag);
        Assert.True(triple.connectedPart.gameObject.activeSelf);
        Assert.True(triple.particle.isPlaying);
        Assert.Equal(new[] { triple.startAudio, triple.endAudio }, triple.audioSourceStartEnd.OneShots);
        Assert.False(triple.audioSourceLoop.enabled);

        level.player.transform.position = new Vector3(10f, 0f, 0f);
        GameLoop.Step();
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(2.5f);
        // Lever 1's turn is expected to leave the pipes hidden, since that lever has no pipes.
        Assert.Equal(200f, triple.platform.localEulerAngles.y, 2);
        Assert.False(triple.connectedPart.gameObject.activeSelf);
        Assert.InRange(second.transform.GetChild(0).localEulerAngles.y, 170f, 190f);
        float back = first.transform.GetChild(0).localEulerAngles.y;
        // Euler angles wrap, so "back near 0°" is checked as below 10° or above 350°.
        Assert.True(back < 10f || back > 350f);
        // The turned-back lever is expected to be tagged Console again, with its key's collider
        // enabled so it can be used again.
        Assert.Equal("Console", first.tag);
        Assert.True(first.transform.GetChild(0).GetComponent<Collider>().enabled);
    }

    [Fact]
    public void EachVeganaConsoleTakesOneOfTheThreeKeysAndTheThirdOpensTheDoor()
    {
        SaveOwned(14, 15, 16);
        var level = new LevelScene();
        VeganaDoorsController vegana = Host.Add<VeganaDoorsController>("Vegana door", null);
        vegana.neededItemsIDs.AddRange(new[] { 14, 15, 16 });
        vegana.doorAnimator = vegana.gameObject.AddComponent<Animator>();
        vegana.doorAnimator.enabled = false;
        for (int i = 0; i < 3; i++)
        {
            ConsoleController lockConsole = Console(i * 10f, ConsoleController.Type.veganaDoors);
            lockConsole.veganaDoorsController = vegana;
        }
        GameLoop.Run(1f);

        for (int i = 0; i < 3; i++)
        {
            // Each console is visited in turn. Each is expected to show "Hand move" and take one
            // of the three keys.
            level.player.transform.position = new Vector3(i * 10f, 0f, 0f);
            GameLoop.Step();
            Assert.Equal("Hand move", level.cursor.cursorImg.sprite.name);
            GameLoop.Tap(KeyCode.Mouse0);
        }
        // After the third console, all three keys are used. The door waits 1.1 s before starting,
        // and then its controller is destroyed.
        Assert.Empty(level.itemsDB.ownedItems);
        Assert.False(vegana.doorAnimator.enabled);
        GameLoop.Run(1.1f);
        Assert.True(vegana.doorAnimator.enabled);
        Assert.False(vegana);
    }

    [Fact]
    public void ThePedestalTakesItsItemInPlace()
    {
        SaveOwned(17);
        var level = new LevelScene();
        PedestalController pedestal = Thing<PedestalController>("Pedestal", new Vector3(0f, 1.7f, 1.5f));
        pedestal.tag = "ItemPart";
        // -1 includes every layer in the pedestal's ray.
        pedestal.mask = -1;
        pedestal.neededItemId = 17;
        pedestal.activatedObject = Prop("Statue on the pedestal", false);
        pedestal.disactivatedObject = Prop("Empty socket", true);
        pedestal.meshRend = pedestal.gameObject.AddComponent<MeshRenderer>();
        pedestal.mat = Resources.Load<Material>("Materials/Pedestal lit");
        GameLoop.Run(1f);
        Assert.Equal("Hand take", level.cursor.cursorImg.sprite.name);

        GameLoop.Tap(KeyCode.Mouse0);
        Assert.True(pedestal.activatedObject.activeSelf);
        Assert.False(pedestal.disactivatedObject.activeSelf);
        // Renderer.material returns a per-renderer copy, and Unity names it with an " (Instance)"
        // suffix.
        Assert.Equal("Pedestal lit (Instance)", pedestal.meshRend.material.name);
        Assert.DoesNotContain(17, level.itemsDB.ownedItems);
        // Once its item is placed, the pedestal is expected to be destroyed.
        Assert.False(pedestal);
    }

    [Fact]
    public void AClickedMoverTakesTheCameraToItsViewWithTheTextAndEscapeOrTheButtonBringsItBack()
    {
        var level = new LevelScene();
        UniversalMover mover = Thing<UniversalMover>("Painting", new Vector3(0f, 1.7f, 1.5f));
        mover.tag = "Mover";
        mover.target = Host.Add<Transform>("Painting view", null);
        mover.target.position = new Vector3(0.5f, 1.5f, 1f);
        // Text id 5 is expected to appear in the mover's UI panel as "Item 5".
        mover.gameObject.AddComponent<ModelWithTextController>().textId = 5;
        Objective objective = mover.gameObject.AddComponent<Objective>();
        objective.mainObjective = true;
        objective.objectiveId = 3;
        GameLoop.Run(1f);
        Vector3 eyes = level.camera.transform.position;

        // Ray and controller are expected off at once. The camera then needs up to 3.5 s to reach
        // the target.
        GameLoop.Tap(KeyCode.Mouse0);
        Assert.False(level.ray.enabled);
        Assert.False(level.fpc.enabled);
        GameLoop.Run(3.5f);
        Assert.True(Vector3.Distance(mover.target.position, level.camera.transform.position) < 0.01f);
        Assert.True(GameManager._instance.moverMode);
        UniversalUIPanel panel = level.canvas.GetComponentInChildren<UniversalUIPanel>();
        Assert.Equal("Item 5", panel.descriptionText.text);
        Assert.Equal(1f, panel.canvasGroup.alpha);
        // Objective 3 is expected to be reached, and the Objective component removed, so it cannot
        // be reached again.
        Assert.True(GameManager._instance.ReachedObjective(3));
        Assert.Null(mover.GetComponent<Objective>());

        // Escape is expected to bring the camera back to within 1 cm of the eyes, hide the panel
        // and restore the controls.
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(3.5f);
        Assert.True(Vector3.Distance(eyes, level.camera.transform.position) < 0.01f);
        Assert.False(GameManager._instance.moverMode);
        Assert.Equal(0f, panel.canvasGroup.alpha);
        Assert.True(level.ray.enabled);
        Assert.True(level.fpc.enabled);

        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(3.5f);
        // The second visit leaves through the panel's exit button instead of Escape.
        panel.exitButton.onClick.Invoke();
        GameLoop.Run(3.5f);
        Assert.True(Vector3.Distance(eyes, level.camera.transform.position) < 0.01f);
        Assert.True(level.ray.enabled);
        // Two visits still leave a single panel, so the panel is not created again each time.
        Assert.Single(level.canvas.GetComponentsInChildren<UniversalUIPanel>());
    }

    [Fact]
    public void LookingThroughTheViewfinderShowsItsViewWithItsAmbienceAndEscapeReturns()
    {
        var level = new LevelScene();
        ViewfinderController viewfinder = Thing<ViewfinderController>("Viewfinder", new Vector3(0f, 1.7f, 1.5f));
        viewfinder.playerCamera = level.camera.transform;
        viewfinder.prefabParent = level.canvas;
        viewfinder.toggleObject = Prop("Distant house", false);
        viewfinder.cameraTargetTrans = Host.Add<Transform>("Viewfinder view", null);
        viewfinder.cameraTargetTrans.position = new Vector3(0f, 30f, 50f);
        viewfinder.lampAnimator = Host.Add<Animator>("Lamp", null);
        viewfinder.lampAnimator.enabled = false;
        Color night = new Color(0.1f, 0.1f, 0.3f);
        viewfinder.gameObject.AddComponent<AmbientChanger>().ambientColor = night;
        // Four seconds pass before the ambient colour and eye position are recorded as the values
        // to come back to.
        GameLoop.Run(4f);
        Color ambient = RenderSettings.ambientLight;
        AudioSource music = level.music.GetComponent<AudioSource>();
        Vector3 eyes = level.camera.transform.position;

        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(0.6f);
        // Within 0.6 s the camera is expected exactly at the viewfinder's target, with the night
        // ambient and the exit panel.
        Assert.Equal(viewfinder.cameraTargetTrans.position, level.camera.transform.position);
        Assert.True(viewfinder.toggleObject.activeSelf);
        Assert.Equal(night, RenderSettings.ambientLight);
        // Instantiate names copies with a "(Clone)" suffix, which is why the panel is looked up by
        // that name.
        Transform panel = level.canvas.Find("UnsetViewPanel(Clone)");
        Assert.Equal("Exit (Space)", panel.GetComponentInChildren<Text>().text);
        Assert.False(level.ray.enabled);
        // The music is expected to fade to 0 over the next 3 s. The lamp's animator starts 1.5 s
        // later.
        GameLoop.Run(3f);
        Assert.Equal(0f, music.volume, 2);
        GameLoop.Run(1.5f);
        Assert.True(viewfinder.lampAnimator.enabled);

        // Escape is expected to restore the eyes, the ambient colour and the controls, and destroy
        // the panel.
        GameLoop.Tap(KeyCode.Escape);
        GameLoop.Run(0.6f);
        Assert.Equal(eyes, level.camera.transform.position);
        Assert.False(viewfinder.toggleObject.activeSelf);
        Assert.Equal(ambient, RenderSettings.ambientLight);
        Assert.False(panel);
        Assert.True(level.ray.enabled);
        Assert.True(level.fpc.enabled);
        // After 3.5 s the music is expected back between 0.3 and 0.5.
        GameLoop.Run(3.5f);
        Assert.InRange(music.volume, 0.3f, 0.5f);
    }

    [Fact]
    public void MoveToPointSlidesTheModelTowardThePointAtItsOwnHeight()
    {
        MoveToPoint move = Host.Add<MoveToPoint>("Model mover", null);
        move.animationModelTransform = Host.Add<Transform>("Model", null);
        move.targetPosition = Host.Add<Transform>("Point", null);
        // The target's height of 5 is expected to be ignored. The model moves only in x and z,
        // along z = -x.
        move.targetPosition.position = new Vector3(10f, 5f, -10f);
        GameLoop.Run(1f);
        // The animation event.
        move.MoveToTarget();
        GameLoop.Run(5f);
        Vector3 model = move.animationModelTransform.position;
        // After 5 s the model is expected partway there: x between 1 and 9, z = -x, y still 0.
        Assert.InRange(model.x, 1f, 9f);
        Assert.Equal(-model.x, model.z, 3);
        Assert.Equal(0f, model.y);
        // After 15 s in all, it is expected within 0.1 of x = 10.
        GameLoop.Run(10f);
        Assert.InRange(move.animationModelTransform.position.x, 9.9f, 10f);
    }
}

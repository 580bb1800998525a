/*
 * Builds monsters, cultists and level triggers from their components inside a LevelScene, drives
 * the player with simulated keys and mouse through GameLoop, and checks patrols, hearing and
 * sight, chases, attacks, give-ups and scripted events. The static helpers wire each creature as
 * its scene would; trigger zones sit on a layer the watchers' sight masks leave out. A chase shows
 * as the creature's A* target parented to the player, and giving up unparents it onto a route
 * point. Animation events such as ActiveWeapon, CheckAttack, EndEat and Spell are called by the
 * tests where the animation would reach them.
 */
using System.Linq;
using Pathfinding.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MonsterTests : GameTest
{
    /// <summary>
    /// The optional parent goes to Host.Add, and the position is then set in world space, not
    /// relative to that parent.
    /// </summary>
    static T Add<T>(string name, Vector3 position, Transform parent = null) where T : Component
    {
        T c = Host.Add<T>(name, parent);
        c.transform.position = position;
        return c;
    }

    /// <summary>
    /// Tests also call Clip again to compare with what a source holds, which relies on
    /// Resources.Load returning the same asset for the same path.
    /// </summary>
    static AudioClip Clip(string name) { return Resources.Load<AudioClip>("Audio/" + name); }

    /// <summary>The layer of the trigger zones, which the monsters' sight leaves out.</summary>
    const int ZoneLayer = 10;

    /// <summary>A trigger zone; it blocks no monster's sight.</summary>
    static T Zone<T>(string name, Vector3 position, Vector3 size, Transform parent = null) where T : Component
    {
        // A trigger raises enter events without blocking movement; on ZoneLayer it is left out by
        // watchers whose targetMask is ~(1 << 10), every layer but 10, so they see through it.
        BoxCollider zone = Add<BoxCollider>(name, position, parent);
        zone.isTrigger = true;
        zone.size = size;
        zone.gameObject.layer = ZoneLayer;
        return zone.gameObject.AddComponent<T>();
    }

    /// <summary>A body 2 m tall: its box collider, on a kinematic body for a monster, and its animator.</summary>
    static Animator Body(string name, Vector3 position, bool monster = true)
    {
        BoxCollider body = Add<BoxCollider>(name, position);
        // The centre is raised by half the height so the 2 m box stands on the given position,
        // from the ground to head height.
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(1f, 2f, 1f);
        if (monster)
        {
            body.tag = "Monster";
            // A kinematic body lets the monster's collider raise trigger events with the level's
            // zones while its agent, not physics, moves it.
            body.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        }
        return body.gameObject.AddComponent<Animator>();
    }

    /// <summary>The striking hand: a trigger that reaches as far as the attack lunges.</summary>
    static BoxCollider Hand(Component body, float reach, int damage)
    {
        BoxCollider hand = Add<BoxCollider>("Hand", body.transform.position, body.transform);
        hand.isTrigger = true;
        // The box runs straight ahead of the body for reach metres: centre at reach / 2 and depth
        // reach, so reach 8 gives centre 4 and a box from 0 to 8 m ahead, 1.5 m wide and 2 m tall.
        hand.center = new Vector3(0f, 1f, reach / 2f);
        hand.size = new Vector3(1.5f, 2f, reach);
        // MonsterWeapon holds the damage per hit; Momo's 4 takes the player from 10 to 6 health,
        // the eaters' and Willard's 3 take it to 7.
        hand.gameObject.AddComponent<MonsterWeapon>().damage = damage;
        return hand;
    }

    /// <summary>
    /// The Momo android: its body, the A* agent with its target, the looping audio, the hand whose
    /// trigger reaches as far as the attack lunges, and the watcher in its head.
    /// </summary>
    static MomoAI Momo(LevelScene level, Vector3 position, params Vector3[] route)
    {
        Animator body = Body("Momo", position);
        // The body's own AudioSource carries the run and defeat clips that the tests read;
        // footsteps get a separate child source.
        body.gameObject.AddComponent<AudioSource>();
        MomoAI ai = body.gameObject.AddComponent<MomoAI>();
        ai.player = level.player.transform;
        ai.target = Add<Transform>("Momo target", position);
        ai.routePoints = System.Array.ConvertAll(route, p => Add<Transform>("Route point", p));
        ai.footstep = Add<AudioSource>("Footsteps", position, body.transform);
        ai.walkAudioClip = Clip("Momo walk");
        ai.runAudioClip = Clip("Momo run");
        ai.jumpAudioClip = Clip("Momo jump");
        ai.defeatPlayerAudioClip = Clip("Momo defeat");
        ai.followMusic = Clip("Momo chase");
        // Reach 8 and damage 4: a player within the seven metres at which it attacks is inside the
        // hand's box.
        ai.attackColliders.Add(Hand(body, 8f, 4));
        // The watcher sits 1.6 m up, at head height of the 2 m body, with links to the player, the
        // AI and the body root.
        ai.momoWatcher = Add<MomoWatcher>("Head", position + new Vector3(0f, 1.6f, 0f), body.transform);
        ai.momoWatcher.target = level.player.transform;
        ai.momoWatcher.momoAI = ai;
        ai.momoWatcher.root = body.transform;
        ai.momoWatcher.targetMask = ~(1 << ZoneLayer);
        return ai;
    }

    /// <summary>
    /// An eater, a scene root as its watcher needs: the body, the A* agent with its target, the
    /// animator in its eating loop, the hand and the watcher in its head.
    /// </summary>
    static MomoEatterAI Eater(LevelScene level, Vector3 position)
    {
        Animator body = Body("Eater", position);
        // Starting in EatLoop puts the eater in its eating state, which the tests expect to hold
        // it still until the player is noticed.
        body.Play("EatLoop");
        MomoEatterAI ai = body.gameObject.AddComponent<MomoEatterAI>();
        ai.audioSource = body.gameObject.AddComponent<AudioSource>();
        ai.player = level.player.transform;
        ai.target = Add<Transform>("Eater target", position);
        // Reach 5, damage 3.
        ai.attackColliders.Add(Hand(body, 5f, 3));
        // The eater's watcher gets only the player and the sight mask; no AI link is set on it
        // here.
        MomoWatcherEatter watcher = Add<MomoWatcherEatter>("Head", position + new Vector3(0f, 1.6f, 0f), body.transform);
        watcher.playerTransform = level.player.transform;
        watcher.targetMask = ~(1 << ZoneLayer);
        return ai;
    }

    static MonstersController Eaters()
    {
        // The shared controller whose followMusic is expected on the level's music source while
        // the eaters chase.
        MonstersController eaters = Add<MonstersController>("Monsters controller", Vector3.zero);
        eaters.followMusic = Clip("Eaters chase");
        return eaters;
    }

    /// <summary>
    /// Willard: the body with its animator (standing), his audio, chase music and lines, the hand,
    /// the bullet he fires, the stones' audio, and the watcher in his head with his spell's field
    /// and blast.
    /// </summary>
    static WillardAI Willard(LevelScene level, Vector3 position)
    {
        Animator body = Body("Willard", position);
        body.Play("Idle");
        // The sounds controller plays through the level's music box, so the chase clip set here is
        // what the level's music source is expected to hold during his chase.
        MonsterSoundsController sounds = body.gameObject.AddComponent<MonsterSoundsController>();
        sounds.musicBox = level.music;
        sounds.followingEnviroAudio = Clip("Willard chase");
        sounds.rangeAttackAudio = Clip("Willard spell");
        RandomTextsWillard texts = body.gameObject.AddComponent<RandomTextsWillard>();
        texts.player = level.player.transform;
        // Three down lines; their order matters because a subtitle's last digit picks its clip by
        // index in this list.
        texts.downTextsAudios.AddRange(new[] { Clip("Willard down 0"), Clip("Willard down 1"), Clip("Willard down 2") });
        texts.rangeAttackAudios = Clip("Willard range attack");
        texts.chargeAttackAudio = Clip("Willard charge attack");
        texts.finalTalkAudio = Clip("Willard final talk");
        WillardAI ai = body.gameObject.AddComponent<WillardAI>();
        ai.player = level.player.transform;
        // -1 sets every bit, so the mask covers all layers.
        ai.mask = -1;
        ai.target = Add<Transform>("Willard target", position);
        ai.attackColliders.Add(Hand(body, 6f, 3));
        // The bullet starts 1 m up and 0.8 m ahead of him as his child, with a trigger sphere on a
        // kinematic body, and stays inactive until fired.
        ai.bullet = Add<WillardBulletController>("Bullet", position + new Vector3(0f, 1f, 0.8f), body.transform);
        ai.bullet.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        ai.bullet.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        ai.bullet.gameObject.SetActive(false);
        ai.stones1 = Clip("Stones 1");
        ai.stones2 = Clip("Stones 2");
        ai.wall = Clip("Wall");
        ai.stonesAudioSource = Add<AudioSource>("Stones", position, body.transform);
        // The head watcher 1.7 m up owns the spell's charging field and blast, both inactive until
        // a ranged attack shows the field and the spell plays the blast.
        WillardWatcher watcher = Add<WillardWatcher>("Head", position + new Vector3(0f, 1.7f, 0f), body.transform);
        watcher.playerTransform = level.player.transform;
        watcher.willardAI = ai;
        watcher.attackField = Add<ParticleSystem>("Spell field", position, body.transform);
        watcher.attackField.gameObject.SetActive(false);
        watcher.attackParticle = Add<ParticleSystem>("Spell blast", position, body.transform);
        watcher.attackParticle.gameObject.SetActive(false);
        // The AI and the texts share the one watcher, assigned in a single chained assignment.
        ai.headWatcher = texts.willardWatcher = watcher;
        return ai;
    }

    /// <summary>
    /// A wall that Willard's spell breaks: the whole model, the broken one with its loose pieces,
    /// and the A* graph refresh over its collider.
    /// </summary>
    static ExplodingThing Wall(Vector3 position, int pieces)
    {
        BoxCollider wall = Add<BoxCollider>("Wall", position);
        // The Destroyable tag marks what the spell can break; the box is 4 m wide, 3 m tall and
        // 0.5 m thick.
        wall.tag = "Destroyable";
        wall.size = new Vector3(4f, 3f, 0.5f);
        ExplodingThing thing = wall.gameObject.AddComponent<ExplodingThing>();
        // One pool of loose pieces for the first hit, and the wall's own collider is to go once it
        // is broken.
        thing.isWall = thing.disableColliderOnDestroy = true;
        thing.pools = 1;
        // Child order matters: the test reads child 0 as the whole model, hidden after the hit,
        // and child 1 as the broken one, shown.
        Add<Transform>("Whole", position, wall.transform);
        Transform broken = Add<Transform>("Broken", position, wall.transform);
        for (int i = 0; i < pieces; i++)
        {
            // Pieces are spaced 1 m apart starting 1 m left of centre, so 3 pieces get x offsets
            // -1, 0 and 1; they stay kinematic until the hit frees them.
            BoxCollider piece = Add<BoxCollider>("Piece", position + new Vector3(i - 1f, 0f, 0f), broken);
            piece.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            thing.poolForFirstHit.Add(piece.gameObject);
        }
        broken.gameObject.SetActive(false);
        AudioSource fall = wall.gameObject.AddComponent<AudioSource>();
        // The fall sound starts disabled; the hit is expected to enable it.
        fall.enabled = false;
        // Refreshes the A* graph over the wall's collider; one hit is expected to queue exactly
        // one graph update.
        wall.gameObject.AddComponent<AI_RefreshGrid>().colliders.Add(wall);
        return thing;
    }

    /// <summary>
    /// Willard's hand-off from his cutscene, played when the player enters its zone: the cutscene
    /// with its camera, the black screen and its length (built inactive, so that its fields are set
    /// before it wakes, as a scene load does), where he starts from, and the exit he locks.
    /// </summary>
    static WillardController Controller(LevelScene level, WillardAI willard, Vector3 cutsceneZone, Vector3 start)
    {
        Transform cutscenes = Add<Transform>("Cutscenes", Vector3.zero);
        // Built inactive so CadrsController's fields are set before it wakes, then activated once
        // they are.
        cutscenes.gameObject.SetActive(false);
        // The cutscene's 4 × 4 × 1 m zone fires it when the player walks in; its camera animator
        // stands 30 m further on, and the cutscene ends after 6 s.
        CadrsController cutscene = Zone<CadrsController>("Willard's cutscene", cutsceneZone, new Vector3(4f, 4f, 1f), cutscenes);
        cutscene.type = CadrsController.Type.onTrigger;
        cutscene.animator = Add<Animator>("Cutscene camera", cutsceneZone + new Vector3(3f, 1f, 30f), cutscenes);
        cutscene.blackScreen = level.blackScreen;
        cutscene.timeToEndCutscene = 6f;
        cutscenes.gameObject.SetActive(true);
        WillardController controller = willard.gameObject.AddComponent<WillardController>();
        controller.willardAI = willard;
        controller.cadrsController = cutscene;
        controller.displacmentPoint = Add<Transform>("Willard's start", start);
        // Turned 180° so he faces down the z axis, toward where the player comes from.
        controller.displacmentPoint.rotation = Quaternion.Euler(0f, 180f, 0f);
        controller.activatedObject = Add<Transform>("Locked exit", Vector3.zero).gameObject;
        // The locked exit starts inactive; once he runs after the cutscene it is expected active.
        controller.activatedObject.SetActive(false);
        return controller;
    }

    /// <summary>The guards' controller with its warning sounds, and the cultists' texts.</summary>
    static WatcherController Guards()
    {
        // The guards' warning one-shots play on the AudioSource of the same object, which the
        // tests read for softAudio and hardAudio.
        WatcherController guards = Add<AudioSource>("Guards", Vector3.zero).gameObject.AddComponent<WatcherController>();
        guards.softAudio = Clip("Soft warning");
        guards.hardAudio = Clip("Hard warning");
        // A CultistsTextsController is placed beside the guards; the talk tests, which build no
        // guards, add their own.
        Add<CultistsTextsController>("Cultists texts", Vector3.zero);
        return guards;
    }

    /// <summary>A cultist: the body with its animator and voice, and the watcher in its head.</summary>
    static HeadWatcher Cultist(LevelScene level, Vector3 position, int id, int group)
    {
        // Passed monster false, so the cultist body has neither the Monster tag nor a rigidbody.
        Animator body = Body("Cultist " + id, position, false);
        HeadWatcher head = Add<HeadWatcher>("Head", position + new Vector3(0f, 1.7f, 0f), body.transform);
        head.id = id;
        // The expected subtitles carry the id, as in Cultist 1 soft warning; groupId matches a
        // CatchPlayerTrigger's groupId, as group 2 does in the passage test.
        head.groupId = group;
        head.target = level.player.transform;
        head.targetMask = ~(1 << ZoneLayer);
        head.animator = body;
        head.voiceSource = body.gameObject.AddComponent<AudioSource>();
        head.warnAudioClip = Clip("Cultist warns");
        head.catchAudioClip = Clip("Cultist catches");
        return head;
    }

    /// <summary>A free door 1.5 m ahead of the player, with its handle and the handle's sounds.</summary>
    static Door DoorAhead()
    {
        // Centre 1 m up and 1.5 m ahead of the player's start at the origin, 1 × 2 × 0.1 m, tagged
        // Door.
        BoxCollider door = Add<BoxCollider>("Door", new Vector3(0f, 1f, 1.5f));
        door.size = new Vector3(1f, 2f, 0.1f);
        door.tag = "Door";
        // A non-kinematic rigidbody, so dragging moves it by physics; its drag is read after a
        // catch.
        door.gameObject.AddComponent<Rigidbody>();
        Door hinge = door.gameObject.AddComponent<Door>();
        // Two child sources for the handle's down and up sounds, added before the handle itself.
        Add<AudioSource>("Handle down", door.transform.position, door.transform);
        Add<AudioSource>("Handle up", door.transform.position, door.transform);
        hinge.handle = Add<Transform>("Handle", door.transform.position, door.transform).gameObject;
        hinge.handleAngle = new Vector2(0f, 45f);
        return hinge;
    }

    /// <summary>A talking cultist: its body with animator and voice, and its talk's zone.</summary>
    static NPCTalking TalkingCultist(LevelScene level, Vector3 position, int id, params float[] lineSeconds)
    {
        Animator body = Add<Animator>("Cultist " + id, position);
        AudioSource voice = body.gameObject.AddComponent<AudioSource>();
        voice.clip = Clip("Cultist " + id + " talk");
        // playOnAwake off so the voice starts only with the talk.
        voice.playOnAwake = false;
        // The talk zone lies 4.5 m in front of the cultist toward the player's start and 1 m up: a
        // cultist at z 6 gets a zone from z 1 to z 2, 6 m wide.
        NPCTalking talk = Zone<NPCTalking>("Talk zone", position + new Vector3(0f, 1f, -4.5f), new Vector3(6f, 4f, 1f), body.transform);
        talk.id = id;
        talk.player = level.player.transform;
        talk.animator = body;
        talk.audioSource = voice;
        talk.texts_seconds_lenght.AddRange(lineSeconds);
        return talk;
    }

    /// <summary>A MineBot: the A* agent with its target, a kinematic body, a trigger on Ignore Raycast.</summary>
    static MineBotAI MineBot(string name, Vector3 position, float speed)
    {
        MineBotAI bot = Add<MineBotAI>(name, position);
        bot.speed = speed;
        // Layer 2 is Unity's Ignore Raycast, so the bot's own trigger sphere stays out of sight
        // rays.
        bot.gameObject.layer = 2;
        bot.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        bot.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // The A* target starts where the bot stands and is moved or parented by its controller.
        bot.target = Add<Transform>(name + " target", position);
        return bot;
    }

    /// <summary>The second prototype's MineBot: eyes 1.6 m up, its scream, its debug sight image.</summary>
    static MonsterController2 SecondMineBot(LevelScene level, Vector3 position)
    {
        // 0.8 is its walking speed; the chase is expected to raise it to 1 and the return to
        // walking to set 0.8 again.
        MineBotAI bot = MineBot("MineBot", position, 0.8f);
        MonsterController2 monster = bot.gameObject.AddComponent<MonsterController2>();
        monster.mineBot = bot;
        monster.target = bot.target;
        monster.player = level.player.gameObject;
        monster.target1 = level.camera.transform;
        monster.animator = bot.gameObject.AddComponent<Animator>();
        // Its eyes are a camera 1.6 m up; target1 is set to the player's camera.
        monster.monsterCam = Add<Camera>("MineBot eyes", position + new Vector3(0f, 1.6f, 0f), bot.transform);
        monster.screamAudioSource = bot.gameObject.AddComponent<AudioSource>();
        monster.scream = Clip("Scream");
        // A debug image on the level's canvas, expected red while the player is unseen.
        monster.monsterSeePlayer = Add<Image>("Sight debug", Vector3.zero, level.canvas);
        return monster;
    }

    /// <summary>A MineBot's patrol point: a trigger on Ignore Raycast, out of the MineBots' sight lines.</summary>
    static MonsterCheckpoint Checkpoint(Vector3 position)
    {
        MonsterCheckpoint point = Add<MonsterCheckpoint>("Checkpoint", position);
        // Ignore Raycast and a trigger box, so the point blocks neither sight lines nor the bot's
        // path.
        point.gameObject.layer = 2;
        point.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        return point;
    }

    [Fact]
    public void MomoWokenPatrolsHearsThePlayerChasesWithTheMusicAndAttacks()
    {
        var level = new LevelScene();
        // Momo stands 30 m ahead on a route 8 m either side; its watcher is off and the android
        // inactive, so only the activator wakes it.
        MomoAI momo = Momo(level, new Vector3(0f, 0f, 30f), new Vector3(8f, 0f, 30f), new Vector3(-8f, 0f, 30f));
        momo.momoWatcher.enabled = false;
        momo.gameObject.SetActive(false);
        // The 4 m zone around the origin holds the player from the start, so the activator fires
        // in the first frames.
        MonsterActivator activator = Zone<MonsterActivator>("Momo activator", Vector3.zero, Vector3.one * 4f);
        activator.activatedObject = momo.gameObject;
        activator.watcher = momo.momoWatcher;
        activator.orgyMonster = true;   // it shows the android and its watcher, and starts no chase
        Animator animator = momo.GetComponent<Animator>();

        // At 1.5 s it is awake and heading for the first route point; 3 s later the target has
        // moved on to the second.
        GameLoop.Run(1.5f);
        Assert.True(momo.gameObject.activeSelf);
        Assert.True(momo.momoWatcher.enabled);
        Assert.Equal(new Vector3(8f, 0f, 30f), momo.target.position);
        GameLoop.Run(3f);
        Assert.Equal(new Vector3(-8f, 0f, 30f), momo.target.position);
        Assert.Contains(animator.Triggers[0], new[] { "SetIdle", "SetWalk" });
        Assert.False(momo.momoWatcher.isFollowingPlayer);

        // The player walks up to it: heard within ten metres, it runs at the player to the chase music.
        Walk(5.5f);
        // Walk(5.5f) at 4.25 m/s covers about 23 m, leaving the player about 7 m short of z 30,
        // inside the ten metres it hears.
        Assert.True(momo.momoWatcher.isFollowingPlayer);
        Assert.Equal(level.player.transform, momo.target.parent);
        Assert.Contains("SetRun", animator.Triggers);
        GameLoop.Run(2.5f);
        Assert.Equal(momo.followMusic, level.music.GetComponent<AudioSource>().clip);

        // Within seven metres it attacks; the hit frame's event arms the hand, which hurts the player.
        Assert.Equal("SetAttack", animator.Triggers[animator.Triggers.Count - 1]);
        // Attacking stops it; the hit frame is played by hand: ActiveWeapon arms the 8 m hand, 0.1
        // s lets its trigger touch the player, and CheckAttack ends the blow, 10 − 4 = 6 health.
        Assert.False(momo.canMove);
        momo.ActiveWeapon();
        GameLoop.Run(0.1f);
        momo.DeactiveWeapon();
        momo.CheckAttack();
        Assert.Equal(6, level.player.health);

        // The third blow kills; the attack's end finds the player dead and the android calms down.
        for (int i = 0; i < 2; i++)
        {
            GameLoop.Run(1f);
            momo.ActiveWeapon();
            GameLoop.Run(0.1f);
            momo.DeactiveWeapon();
            momo.CheckAttack();
        }
        // Three blows of 4 take 12 from 10, so the player dies; the android then idles, its
        // watcher is off, and its source holds the defeat clip.
        Assert.Equal(GameManager.PlayerState.death, level.gameManager.playerState);
        Assert.Equal("SetIdle", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.False(momo.momoWatcher.enabled);
        Assert.Equal(momo.defeatPlayerAudioClip, momo.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void MomoThatLosesThePlayerLooksAroundAndGoesBackToItsRoute()
    {
        var level = new LevelScene();
        // Here the AI component is disabled and the activator is given momoAI, so waking means
        // enabling it rather than showing an object.
        MomoAI momo = Momo(level, new Vector3(0f, 0f, 12f), new Vector3(6f, 0f, 12f), new Vector3(-6f, 0f, 12f));
        momo.enabled = false;
        MonsterActivator activator = Zone<MonsterActivator>("Momo activator", Vector3.zero, Vector3.one * 4f);
        activator.momoAI = momo;
        activator.watcher = momo.momoWatcher;
        // The door zone at z -4, spanning -5 to -3, moves the player to z -100; the wall at z -80
        // cuts the line of sight from Momo at z 12.
        PlayerRelocator relocator = Zone<PlayerRelocator>("Door to the cellar", new Vector3(0f, 1f, -4f), Vector3.one * 2f);
        relocator.relocationPoint = Add<Transform>("Cellar", new Vector3(0f, 0f, -100f));
        Add<BoxCollider>("Cellar wall", new Vector3(0f, 1f, -80f)).size = new Vector3(20f, 4f, 1f);
        Animator animator = momo.GetComponent<Animator>();
        AudioSource music = level.music.GetComponent<AudioSource>();

        // Woken, it runs at the player before it has seen them through a screen or heard them.
        Add<BoxCollider>("Screen", new Vector3(0f, 1f, 6f)).size = new Vector3(4f, 4f, 0.2f);
        // At 1.1 s it runs with the run clip, though its watcher has not yet taken up the player;
        // by 2 s the target hangs under the player and the chase is on.
        GameLoop.Run(1.1f);
        Assert.False(momo.momoWatcher.isFollowingPlayer);
        Assert.Equal(new[] { "SetRun" }, animator.Triggers);
        Assert.Equal(momo.runAudioClip, momo.GetComponent<AudioSource>().clip);
        GameLoop.Run(0.9f);
        Assert.Equal(level.player.transform, momo.target.parent);
        Assert.True(momo.momoWatcher.isFollowingPlayer);

        // The player slips through the door to the cellar, out of its hearing and behind a wall.
        GameLoop.Press(KeyCode.S);
        // S for 1 s backs the player about 4 m into the door zone; 2.5 s later the player stands
        // at z -100, with the chase and its music still on.
        GameLoop.Run(1f);
        GameLoop.Release(KeyCode.S);
        GameLoop.Run(2.5f);
        Assert.Equal(-100f, level.player.transform.position.z, 1);
        Assert.True(momo.momoWatcher.isFollowingPlayer);
        Assert.Equal(momo.followMusic, music.clip);

        // Five seconds out of hearing and behind the wall: it gives up, looks round, unparents the
        // target and sends it to the first route point.
        GameLoop.Run(5f);
        Assert.False(momo.momoWatcher.isFollowingPlayer);
        Assert.Equal("SetLooking", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.Null(momo.target.parent);
        Assert.Equal(new Vector3(6f, 0f, 12f), momo.target.position);
        // Twelve seconds on, the dark world's music is back, it walks its route, and the player
        // was never hurt.
        GameLoop.Run(12f);
        Assert.Equal(level.music.darkWorldClip, music.clip);
        Assert.Equal("SetWalk", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.True(momo.canMove);
        Assert.Equal(10, level.player.health);
    }

    [Fact]
    public void MomoSeesThePlayerBeyondItsHearingThroughAClearRayOnly()
    {
        var level = new LevelScene();
        MomoAI momo = Momo(level, new Vector3(0f, 0f, 12f), new Vector3(0f, 0f, 12f));
        // Turned to face the player at the origin, 12 m away, beyond the ten metres it hears, so
        // only sight can start the chase.
        momo.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        BoxCollider screen = Add<BoxCollider>("Screen", new Vector3(0f, 1f, 6f));
        screen.size = new Vector3(4f, 4f, 0.2f);

        GameLoop.Run(0.5f);
        Assert.False(momo.momoWatcher.isFollowingPlayer);
        // With the screen gone, one 0.1 s run is enough for the clear ray to start the chase.
        screen.gameObject.SetActive(false);
        GameLoop.Run(0.1f);
        Assert.True(momo.momoWatcher.isFollowingPlayer);
        Assert.Equal(level.player.transform, momo.target.parent);

        // It strikes; the player crouches and is taken round behind it, out of sight and hearing: it gives up.
        GameLoop.Run(1f);
        Assert.False(momo.canMove);
        GameLoop.Tap(KeyCode.C);
        // The passage zone 1.5 m behind the player sends them 6 m behind Momo, to z 18, where it
        // neither faces nor hears them; C is tapped first to crouch.
        Zone<PlayerRelocator>("Passage", new Vector3(0f, 1f, -1.5f), Vector3.one).relocationPoint = Add<Transform>("Behind it", momo.transform.position + new Vector3(0f, 0f, 6f));
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(1.5f);
        GameLoop.Release(KeyCode.S);
        GameLoop.Run(6f);
        Assert.False(momo.momoWatcher.isFollowingPlayer);
        Assert.Equal("SetLooking", momo.GetComponent<Animator>().Triggers.Last());
    }

    [Fact]
    public void MomoOnTheRunOpensADoorIsSlowedAndThenTurnedBackByTheLevelsTriggers()
    {
        var level = new LevelScene();
        MomoAI momo = Momo(level, new Vector3(0f, 0f, 30f), new Vector3(10f, 0f, 30f));
        // Facing the player, its AI off until the activator enables it; the doorway, corridor and
        // barrier zones lie at z 26, 22 and 20 on its way.
        momo.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        momo.enabled = false;
        MonsterActivator activator = Zone<MonsterActivator>("Momo activator", Vector3.zero, Vector3.one * 4f);
        activator.momoAI = momo;
        Animator door = Add<Animator>("Door", new Vector3(0f, 0f, 26f));
        var doorway = Zone<AnimationActivationByMonster>("Doorway", new Vector3(0f, 1f, 26f), new Vector3(4f, 4f, 1f));
        doorway.animator = door;
        doorway.open = true;
        var corridor = Zone<ChangerCanFollowPlayer>("Corridor", new Vector3(0f, 1f, 22f), new Vector3(4f, 4f, 1f));
        corridor.momoAI = momo;
        corridor.momoWatcher = momo.momoWatcher;
        corridor.canStopFollowingPlayer = true;
        var barrier = Zone<MonsterDeactivator>("Barrier", new Vector3(0f, 1f, 20f), new Vector3(4f, 4f, 1f));
        barrier.momoWatcher = momo.momoWatcher;
        Animator animator = momo.GetComponent<Animator>();

        // By 2.2 s it chases and has passed the doorway, whose door got Open once; the corridor
        // has set the other gait, speed 2 and an attack distance of 6.
        GameLoop.Run(2.2f);
        Assert.Equal(level.player.transform, momo.target.parent);
        Assert.Equal(new[] { "Open" }, door.Triggers);
        Assert.Equal("SetOther", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.Equal(2f, momo.speed);
        Assert.Equal(6f, momo.momoWatcher.getAttackDistance);

        // At the barrier it gives up the chase, walks back to its route and is deaf for two seconds.
        GameLoop.Run(1f);
        // Past the barrier the chase ends: the target goes back to the route point and the watcher
        // cannot catch the player for 2 s; the door keeps its single Open.
        Assert.Null(momo.target.parent);
        Assert.Equal(new Vector3(10f, 0f, 30f), momo.target.position);
        Assert.Equal("SetWalk", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.False(momo.momoWatcher.canCatchPlayer);
        GameLoop.Run(2f);
        Assert.True(momo.momoWatcher.canCatchPlayer);
        Assert.Single(door.Triggers);
    }

    [Fact]
    public void MomoWokenByThePlayerIsCalledOffAndThenPlacedIdleByTheLevelsTriggers()
    {
        var level = new LevelScene();
        MomoAI momo = Momo(level, new Vector3(0f, 0f, 20f), new Vector3(5f, 0f, 20f));
        // Wake-up, stopper and placer zones at z 2, 5 and 8 lie in the player's path; the wall at
        // z 14 keeps Momo at z 20 out of sight.
        Zone<ActiveMonster>("Wake-up", new Vector3(0f, 1f, 2f), new Vector3(4f, 4f, 1f)).momoAI = momo;
        Zone<FollowerStoper>("Stopper", new Vector3(0f, 1f, 5f), new Vector3(4f, 4f, 1f)).momoWatcher = momo.momoWatcher;
        var placer = Zone<ChangeEnemyTransform>("Placer", new Vector3(0f, 1f, 8f), new Vector3(4f, 4f, 1f));
        placer.momoAI = momo;
        placer.enemyTransform = momo.transform;
        placer.centerPoint = Add<Transform>("Centre", new Vector3(0f, 0f, 40f));
        Add<BoxCollider>("Wall", new Vector3(0f, 1f, 14f)).size = new Vector3(10f, 4f, 0.5f);
        Animator animator = momo.GetComponent<Animator>();
        GameLoop.Run(1f);

        // Holding W, about 2 m in 0.5 s reaches the wake-up zone, which starts Momo chasing at
        // speed 0.01.
        GameLoop.Press(KeyCode.W);
        GameLoop.Run(0.5f);
        Assert.Equal("Start", animator.Triggers[0]);
        Assert.Equal(level.player.transform, momo.target.parent);
        Assert.Equal(0.01f, momo.speed);
        // At about 5.5 m the stopper calls the chase off; at about 8.9 m the placer moves Momo to
        // the centre at z 40 and leaves it idle with animation and route changes locked.
        GameLoop.Run(0.8f);
        Assert.Equal("SetLooking", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.Null(momo.target.parent);
        GameLoop.Run(0.8f);
        GameLoop.Release(KeyCode.W);
        Assert.Equal(new Vector3(0f, 0f, 40f), momo.transform.position);
        Assert.Equal("SetIdle", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.False(momo.canChangeAnimation);
        Assert.False(momo.canChangeRoutePoint);
    }

    [Fact]
    public void MineBotPatrolsSeesThePlayerScreamsRunsAndGoesBackToWalking()
    {
        var level = new LevelScene();
        MonsterController2 monster = SecondMineBot(level, new Vector3(0f, 0f, 24f));
        MineBotAI bot = monster.mineBot;
        // Points at (0, 27), (6, 27) and (6, 22); the wall spanning x 1.5 to 6.5 at z 2.5 later
        // hides the player from it.
        monster.checkPoints = new[] { Checkpoint(new Vector3(0f, 0f, 27f)), Checkpoint(new Vector3(6f, 0f, 27f)), Checkpoint(new Vector3(6f, 0f, 22f)) };
        Add<BoxCollider>("Wall", new Vector3(4f, 1f, 2.5f)).size = new Vector3(5f, 4f, 1f);

        // One second to the first point and five more to the second, with nothing seen and no
        // scream; the leg to the third point heads down the z axis toward the player.
        GameLoop.Run(1f);
        Assert.Equal(new Vector3(0f, 0f, 27f), bot.target.position);
        GameLoop.Run(5f);
        Assert.Equal(new Vector3(6f, 0f, 27f), bot.target.position);
        Assert.Empty(monster.screamAudioSource.OneShots);

        // Turned to its third point, it sees the player: the scream, and the run at the player.
        GameLoop.Run(7f);
        // One scream one-shot, the target parented to the player, running, and speed raised from
        // 0.8 to 1.
        Assert.Equal(new[] { monster.scream }, monster.screamAudioSource.OneShots);
        Assert.Equal(level.player.transform, bot.target.parent);
        Assert.True(monster.animator.GetBool("running"));
        Assert.Equal(1f, bot.speed);

        // The player steps behind a wall; ten seconds into the chase it walks its points again.
        GameLoop.Press(KeyCode.D);
        // D for 1 s takes the player about 4 m along x, behind the wall that spans x 1.5 to 6.5.
        GameLoop.Run(1f);
        GameLoop.Release(KeyCode.D);
        GameLoop.Run(9f);
        // Back to walking at 0.8 toward the first point, with no second scream.
        Assert.True(monster.animator.GetBool("walking"));
        Assert.False(monster.animator.GetBool("running"));
        Assert.Null(bot.target.parent);
        Assert.Equal(0.8f, bot.speed);
        Assert.Equal(new Vector3(0f, 0f, 27f), bot.target.position);
        Assert.Single(monster.screamAudioSource.OneShots);

        // Up within its reach until it strikes, then a step back out of it.
        void StrikeAndBackOff()
        {
            GameLoop.Press(KeyCode.W);
            // The loop stops on the attack flag and runs at most 1000 frames, so a missed strike
            // fails the assertions rather than hanging.
            for (int i = 0; i < 1000 && !monster.animator.GetBool("attack"); i++) GameLoop.Step();
            GameLoop.Release(KeyCode.W);
            GameLoop.Press(KeyCode.S);
            GameLoop.Run(1f);
            GameLoop.Release(KeyCode.S);
        }

        // Unseen, the player walks up within its reach and backs off: it strikes, then walks on.
        GameLoop.Press(KeyCode.A);
        // A for 1 s brings the player back about 4 m along x, out from behind the wall.
        GameLoop.Run(1f);
        GameLoop.Release(KeyCode.A);
        StrikeAndBackOff();
        Assert.True(monster.animator.GetBool("walking"));
        Assert.False(monster.animator.GetBool("attack"));

        // Seen, it chases; within its reach and out again, it runs on.
        for (int i = 0; i < 1000 && bot.target.parent == null; i++) GameLoop.Step();
        // Waits, at most 1000 frames, until the bot has seen the player and parented its target.
        StrikeAndBackOff();
        Assert.Equal(level.player.transform, bot.target.parent);
        Assert.True(monster.animator.GetBool("running"));
        Assert.False(monster.animator.GetBool("attack"));
    }

    [Fact]
    public void MineBotDoesNotSeeThePlayerBesideIt()
    {
        var level = new LevelScene();
        MonsterController2 monster = SecondMineBot(level, new Vector3(-8f, 0f, -1f));
        MineBotAI bot = monster.mineBot;
        // No checkpoints, so it stands still at (-8, 0, -1), level with the player at the origin
        // and off to the side of its view.
        monster.checkPoints = new MonsterCheckpoint[0];

        GameLoop.Run(1f);
        Assert.Null(bot.target.parent);
        Assert.Equal(Color.red, monster.monsterSeePlayer.color);
    }

    [Fact]
    public void MineBotOfTheFirstPrototypeWalksItsPointsRunsAtThePlayerInViewAndAttacks()
    {
        var level = new LevelScene();
        // The first prototype's MonsterController: walking speed 1.5, points at (5, 20) and (5,
        // 14), eyes 1.6 m up.
        MineBotAI bot = MineBot("MineBot", new Vector3(0f, 0f, 20f), 1.5f);
        MonsterController monster = bot.gameObject.AddComponent<MonsterController>();
        monster.mineBotAi = bot;
        monster.player = level.player.transform;
        monster.targetPoint = level.camera.transform;
        monster.myAnimator = bot.gameObject.AddComponent<Animator>();
        monster.myCamera = Add<Camera>("MineBot eyes", new Vector3(0f, 1.6f, 20f), bot.transform);
        monster.checkPoints = new[] { Checkpoint(new Vector3(5f, 0f, 20f)), Checkpoint(new Vector3(5f, 0f, 14f)) };

        GameLoop.Run(1f);
        Assert.Equal(new Vector3(5f, 0f, 20f), bot.target.position);
        Assert.True(monster.myAnimator.GetBool("walk"));
        GameLoop.Run(3f);
        // By 4 s it sees the player and runs at speed 6; by 7 s it strikes with speed set to 0.
        Assert.Equal(level.player.transform, bot.target.parent);
        Assert.True(monster.myAnimator.GetBool("run"));
        Assert.Equal(6f, bot.speed);
        GameLoop.Run(3f);
        Assert.True(monster.myAnimator.GetBool("attack"));
        Assert.Equal(0f, bot.speed);
    }

    [Fact]
    public void MineBotThatWatchesRunsAtThePlayerInViewStrikesNearAndRunsOnAfter()
    {
        var level = new LevelScene();
        MineBotAI bot = MineBot("MineBot", new Vector3(0f, 0f, 16f), 3f);
        bot.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        // Its target is the player from the start and it faces them 16 m away, so the controller
        // only switches between running and striking.
        bot.target = level.player.transform;
        MonsterCont monster = bot.gameObject.AddComponent<MonsterCont>();
        monster.mineBotAi = bot;
        monster.targetPoint = level.camera.transform;
        monster.myAnimator = bot.gameObject.AddComponent<Animator>();
        monster.myCamera = Add<Camera>("MineBot eyes", new Vector3(0f, 1.6f, 16f), bot.transform);

        GameLoop.Run(0.5f);
        Assert.True(monster.myAnimator.GetBool("run"));
        Assert.Equal(3f, bot.speed);
        GameLoop.Run(4f);
        Assert.True(monster.myAnimator.GetBool("attack"));
        // Backing off 2 s with S takes the player out of reach, and it runs again at the same
        // speed 3.
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(2f);
        GameLoop.Release(KeyCode.S);
        Assert.True(monster.myAnimator.GetBool("run"));
        Assert.Equal(3f, bot.speed);
    }

    [Fact]
    public void MineBotWithTheSweepingRayWalksItsTargetsPointsAndChasesThePlayerWhoComesNear()
    {
        var level = new LevelScene();
        MineBotAI bot = MineBot("Monster", new Vector3(0f, 0f, 20f), 1.5f);
        // A 5 m trigger sphere on the bot marks how near the player must come.
        SphereCollider near = Add<SphereCollider>("Near", new Vector3(0f, 0f, 20f), bot.transform);
        near.isTrigger = true;
        near.radius = 5f;
        MonsterRayController monster = bot.gameObject.AddComponent<MonsterRayController>();
        monster.player = level.player.gameObject;
        monster.monsterAnimator = bot.gameObject.AddComponent<Animator>();
        monster.monsterFollow = Add<AudioSource>("Chase sound", Vector3.zero, bot.transform);
        monster.monsterFollow.clip = Clip("MineBot chase");
        monster.monsterFollow.loop = true;
        monster.monsterFollow.playOnAwake = false;
        // The route object is both a 1 m zone and the bot's target; its position steps through its
        // three points, as the later assertions check.
        AITargetController route = Zone<AITargetController>("MineBot target", new Vector3(4f, 0f, 20f), Vector3.one);
        route.transformPoints = new[] { Add<Transform>("Point", new Vector3(4f, 0f, 20f)), Add<Transform>("Point", new Vector3(4f, 0f, 14f)), Add<Transform>("Point", new Vector3(0f, 0f, 14f)) };
        monster.targetController = route.gameObject;
        bot.target = route.transform;

        GameLoop.Run(3f);
        // The target reaches (4, 14) by 3 s and (0, 14) by 6.5 s, unparented.
        Assert.Equal(new Vector3(4f, 0f, 14f), route.transform.position);
        GameLoop.Run(3.5f);
        Assert.Equal(new Vector3(0f, 0f, 14f), route.transform.position);
        Assert.Null(route.transform.parent);

        // 3.5 s of walking, about 15 m, brings the player within the 5 m sphere of the bot near
        // (0, 14): the target hangs under the player and stops changing points, with speed 6,
        // animator speed 3.3 and the looping chase sound.
        Walk(3.5f);
        Assert.Equal(level.player.transform, route.transform.parent);
        Assert.False(route.canChangeTransform);
        Assert.Equal(6f, bot.speed);
        Assert.Equal(3.3f, monster.monsterAnimator.speed);
        Assert.True(monster.monsterFollow.isPlaying);
    }

    [Fact]
    public void EatersHearThePlayerChaseTogetherAttackAndGoBackToEatAtTheStopper()
    {
        var level = new LevelScene();
        MonstersController eaters = Eaters();
        // Two eaters 2 m either side at z 14, starting in their eating loop, and a stopper 6 m
        // wide at z 2.
        MomoEatterAI left = Eater(level, new Vector3(-2f, 0f, 14f)), right = Eater(level, new Vector3(2f, 0f, 14f));
        Zone<EattersStopper>("Stopper", new Vector3(0f, 1f, 2f), new Vector3(6f, 4f, 1f));
        Animator leftAnimator = left.GetComponent<Animator>(), rightAnimator = right.GetComponent<Animator>();
        AudioSource music = level.music.GetComponent<AudioSource>();
        GameLoop.Run(1f);
        // Eating, they cannot move.
        Assert.False(left.canMove);

        // Within nine metres they notice the player: both stop eating and then run at the player.
        Walk(1.5f);
        // 1.5 s of walking, about 6 m, leaves them about 8 m away, inside nine metres.
        Assert.True(left.isFollowingPlayer);
        Assert.True(right.isFollowingPlayer);
        Assert.Equal("EndEat", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        Assert.Equal("EndEat", rightAnimator.Triggers[rightAnimator.Triggers.Count - 1]);
        // EndEat stands in for the end of the get-up animation; only after it do they chase at
        // speed 14.
        left.EndEat();
        right.EndEat();
        Assert.Equal(level.player.transform, left.target.parent);
        Assert.Equal(14f, left.speed);
        GameLoop.Run(0.5f);
        Assert.Equal("SetAttack", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        Assert.False(left.canMove);
        // Hit frame by hand: 3 damage takes 10 to 7.
        left.ActiveWeapon();
        GameLoop.Run(0.1f);
        left.DeactiveWeapon();
        left.CheckAttack();
        Assert.Equal(7, level.player.health);
        GameLoop.Run(2f);
        Assert.Equal(eaters.followMusic, music.clip);

        // The player backs off over the stopper: back to the dark world's music, home, and eating.
        GameLoop.Press(KeyCode.S);
        // 1.5 s back with S, about 6 m, crosses the stopper zone, which spans z 1.5 to 2.5.
        GameLoop.Run(1.5f);
        GameLoop.Release(KeyCode.S);
        Assert.False(left.isFollowingPlayer);
        Assert.False(right.isFollowingPlayer);
        Assert.Null(left.target.parent);
        Assert.Equal(new Vector3(-2f, 0f, 14f), left.target.position);
        // Four seconds later both eat again at home, the music is the dark world's and health is
        // still 7.
        GameLoop.Run(4f);
        Assert.Equal("SetEat", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        Assert.Equal("SetEat", rightAnimator.Triggers[rightAnimator.Triggers.Count - 1]);
        Assert.Equal(level.music.darkWorldClip, music.clip);
        Assert.Equal(7, level.player.health);

        // Seen again once a shutter between them opens, they chase; sent home by the stopper and seen
        // again on the way, they run at the player, not walk.
        BoxCollider shutter = Add<BoxCollider>("Shutter", new Vector3(0f, 1f, 12f));
        // The 8 m shutter at z 12 blocks their view while the player walks 1 s closer; removing it
        // lets one frame of sight start the chase.
        shutter.size = new Vector3(8f, 4f, 0.2f);
        Walk(1f);
        shutter.gameObject.SetActive(false);
        GameLoop.Step();
        Assert.True(left.isFollowingPlayer);
        left.EndEat();
        right.EndEat();
        GameLoop.Press(KeyCode.S);
        // S until the left eater stops chasing at the stopper, capped at 200 frames.
        for (int i = 0; i < 200 && left.isFollowingPlayer; i++) GameLoop.Step();
        GameLoop.Release(KeyCode.S);
        Assert.False(left.isFollowingPlayer);
        // The shutter is put halfway between the player and the left eater, 1 m up, then removed,
        // so the eater sees the player again on its way home within one frame.
        shutter.transform.position = (level.player.transform.position + left.transform.position) / 2f + Vector3.up;
        shutter.gameObject.SetActive(true);
        GameLoop.Step();
        shutter.gameObject.SetActive(false);
        GameLoop.Step();
        Assert.True(left.isFollowingPlayer);
        Assert.Equal("EndEat", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        left.EndEat();
        // After EndEat it runs at 14 rather than walking.
        Assert.Equal("SetRun", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        Assert.Equal(14f, left.speed);
    }

    [Fact]
    public void EatersWalkToTheirNewFoodAndTheElevatorEventSendsThemAwayWithoutACatch()
    {
        var level = new LevelScene();
        Eaters();
        MomoEatterAI left = Eater(level, new Vector3(-3f, 0f, 20f)), right = Eater(level, new Vector3(3f, 0f, 20f));
        // The food changer starts inactive until the corridor zone at z 1.5 enables it; its own
        // transform is the target, and the food lies at z 26, 6 m behind each eater.
        MonsterRoutPointChanger food = Add<MonsterRoutPointChanger>("New food", Vector3.zero);
        food.targetTransform = food.transform;
        food.foodPositions.Add(Add<Transform>("Food", new Vector3(-3f, 0f, 26f)));
        food.foodPositions.Add(Add<Transform>("Food", new Vector3(3f, 0f, 26f)));
        food.gameObject.SetActive(false);
        Zone<ToggleObjects>("Corridor", new Vector3(0f, 1f, 1.5f), new Vector3(6f, 4f, 1f)).toEnableObjects.Add(food.gameObject);
        // The elevator zone at z 4 sends both eaters to stand either side of a door at z 12.
        var elevator = Zone<MomosElevatorEvent>("Elevator", new Vector3(0f, 1f, 4f), new Vector3(6f, 4f, 1f));
        elevator.momosEattersAI.Add(left);
        elevator.momosEattersAI.Add(right);
        elevator.targets.Add(Add<Transform>("Left of the door", new Vector3(-2f, 0f, 12f)));
        elevator.targets.Add(Add<Transform>("Right of the door", new Vector3(2f, 0f, 12f)));
        Animator leftAnimator = left.GetComponent<Animator>();
        GameLoop.Run(1f);

        // The food is carried off: they stop eating, walk after it and eat there.
        Walk(0.4f);
        // Walk(0.4f), about 1.7 m, reaches the corridor zone: both are sent to the new food and,
        // after EndEat, walk at speed 6.
        Assert.Equal(new Vector3(-3f, 0f, 26f), left.target.position);
        Assert.Equal("EndEat", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        left.EndEat();
        right.EndEat();
        Assert.Equal(6f, left.speed);
        // 1.5 s at 6 m/s covers the 6 m, and they eat there.
        GameLoop.Run(1.5f);
        Assert.Equal("SetEat", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        Assert.Equal(26f, left.transform.position.z, 0);

        // The elevator: they get up, run to its door and stand there; they can catch no one.
        Walk(0.6f);
        // A further 0.6 s walk reaches the elevator zone: they get up within 2 s and within 3 s
        // more stand idle at z 12, unable to move or catch.
        GameLoop.Run(2f);
        Assert.Equal("EndEat", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        GameLoop.Run(3f);
        Assert.Equal(new Vector3(-2f, 0f, 12f), left.target.position);
        Assert.Equal(12f, left.transform.position.z, 0);
        Assert.Equal("SetIdle", leftAnimator.Triggers[leftAnimator.Triggers.Count - 1]);
        Assert.Equal(new Vector3(2f, 0f, 12f), right.target.position);
        Assert.False(left.canMove);
        Assert.False(left.isFollowingPlayer);
        Assert.False(left.momoWatcherEatter.canCatchPlayer);
        // Two more seconds: still no chase and no damage.
        GameLoop.Run(2f);
        Assert.False(left.isFollowingPlayer);
        Assert.Equal(10, level.player.health);
    }

    [Fact]
    public void WillardAfterHisCutsceneRunsAfterThePlayerToTheChaseMusicAndStrikes()
    {
        var level = new LevelScene();
        WillardAI willard = Willard(level, new Vector3(3f, 0f, 40f));
        // Willard 40 m ahead; his cutscene zone is 2 m ahead of the player, and he is to start
        // from z 25.
        WillardController controller = Controller(level, willard, new Vector3(0f, 1f, 2f), new Vector3(0f, 0f, 25f));
        Animator animator = willard.GetComponent<Animator>();
        GameLoop.Run(1f);

        // 0.5 s of walking, about 2 m, enters the zone; 4 s into the 6 s cutscene the player's
        // controller is off and he cannot move.
        Walk(0.5f);
        GameLoop.Run(4f);
        Assert.False(willard.canMove);
        Assert.False(level.fpc.enabled);
        // After the cutscene the player moves again and he runs at 9 with the locked exit shown; 2
        // s on, the chase music plays.
        GameLoop.Run(4f);
        Assert.True(level.fpc.enabled);
        Assert.True(willard.isFollowingPlayer);
        Assert.Equal("SetRun", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.Equal(level.player.transform, willard.target.parent);
        Assert.Equal(9f, willard.speed);
        Assert.True(controller.activatedObject.activeSelf);
        GameLoop.Run(2f);
        Assert.Equal(Clip("Willard chase"), level.music.GetComponent<AudioSource>().clip);

        // Close to the player he stops and strikes; the hit frame arms his hand.
        Assert.Equal("SetAttack", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.False(willard.canMove);
        // Hit frame by hand: reach 6, damage 3 takes 10 to 7, and he keeps chasing.
        willard.ActiveWeapon();
        GameLoop.Run(0.1f);
        willard.DeactiveWeapon();
        willard.CheckAttack();
        Assert.Equal(7, level.player.health);
        Assert.True(willard.isFollowingPlayer);
    }

    [Fact]
    public void WillardFromHisCheckpointComesCalmedAndHisSpellBreaksAWallAndHurtsThePlayer()
    {
        // The save names checkpoint 1 of level 7 and the level manager has id 7, so the player is
        // expected to spawn at checkpoint 1 rather than 0.
        new GameSave().Save(new GameSaveFile { currentLevel = "4_Willard", LevelID = 7, CheckpointID = 1 });
        LevelManager manager = Add<LevelManager>("Level manager", Vector3.zero);
        manager.levelId = 7;
        manager.checkpoints = new[] { Zone<Checkpoint>("Checkpoint 0", new Vector3(0f, 1f, -30f), Vector3.one), Zone<Checkpoint>("Checkpoint 1", new Vector3(0f, 1f, -2f), Vector3.one) };
        for (int i = 0; i < 2; i++)
        {
            manager.checkpoints[i].id = i;
            manager.checkpoints[i].normalWorld = false;
            // Each spawn point is 1 m below its checkpoint, on the ground.
            manager.checkpoints[i].playerTransform = Add<Transform>("Spawn", manager.checkpoints[i].transform.position - Vector3.up);
        }
        var level = new LevelScene();
        WillardAI willard = Willard(level, new Vector3(3f, 0f, 60f));
        WillardController controller = Controller(level, willard, new Vector3(0f, 1f, -40f), new Vector3(0f, 0f, 40f));
        willard.gameObject.SetActive(false);   // he waits asleep until the checkpoint wakes him
        // It places him at z 18 facing the player, and he is expected to come calmed from there.
        WillardCheckpoint checkpoint = Add<WillardCheckpoint>("Willard at checkpoint 1", Vector3.zero);
        checkpoint.levelManager = manager;
        checkpoint.willardAI = willard;
        checkpoint.willardController = controller;
        checkpoint.willardDisplacementPoint = Add<Transform>("Willard's place at checkpoint 1", new Vector3(0f, 0f, 18f));
        checkpoint.willardDisplacementPoint.rotation = Quaternion.Euler(0f, 180f, 0f);
        AstarPath graph = Add<AstarPath>("A*", Vector3.zero);
        // The wall stands beside his path at x 3, z 12, its pieces at x 2, 3 and 4.
        ExplodingThing wall = Wall(new Vector3(3f, 1.5f, 12f), 3);
        Animator animator = willard.GetComponent<Animator>();
        Text subtitles = level.tipBox.tipBox;

        GameLoop.Run(1f);
        // Spawned at checkpoint 1's z -2; he walks the other gait at 2.5 and is already closer
        // than z 18.
        Assert.Equal(-2f, level.player.transform.position.z, 2);
        Assert.True(willard.isFollowingPlayer);
        Assert.True(animator.GetBool("other"));
        Assert.Contains("SetOther", animator.Triggers);
        Assert.Equal(2.5f, willard.speed);
        Assert.True(willard.transform.position.z < 18f);

        // A few metres off he stops and gathers his spell; he calls its line, then casts.
        GameLoop.Run(4f);
        // Within 4 s he stops and starts the ranged attack with its field shown.
        Assert.Equal("SetRangedAttack", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.False(willard.canMove);
        Assert.True(willard.headWatcher.attackField.gameObject.activeSelf);
        GameLoop.Run(3f);
        Assert.Equal("Willard range attack", subtitles.text);
        GameLoop.Run(2f);
        Assert.Equal("SetMagic", animator.Triggers[animator.Triggers.Count - 1]);
        // The test puts the animator in StartMagic and then calls Spell, as the animation's event
        // would.
        animator.Play("StartMagic");
        willard.Spell();
        Assert.True(willard.headWatcher.attackParticle.isPlaying);
        Assert.False(willard.headWatcher.attackField.gameObject.activeSelf);
        // The spell takes the player to 6 and breaks the wall: wall sound, broken model shown,
        // pieces freed, one graph update, fall sound on; 0.1 s later the collider is removed.
        Assert.Equal(6, level.player.health);
        Assert.Equal(new[] { willard.wall }, willard.stonesAudioSource.OneShots);
        Assert.False(wall.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(wall.transform.GetChild(1).gameObject.activeSelf);
        Assert.All(wall.poolForFirstHit, piece => Assert.False(piece.GetComponent<Rigidbody>().isKinematic));
        Assert.Single(graph.graphUpdates);
        Assert.True(wall.GetComponent<AudioSource>().enabled);
        GameLoop.Run(0.1f);
        Assert.Null(wall.GetComponent<BoxCollider>());

        // The spell's end: two seconds' rest, then he walks on; the fallen pieces are cleared away.
        willard.EndRangeAttack();
        // EndRangeAttack and then the rest: 2.5 s later he runs again, and 4 s after that the
        // freed pieces have been destroyed.
        GameLoop.Run(2.5f);
        Assert.Equal("SetRun", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.True(willard.canMove);
        GameLoop.Run(4f);
        Assert.All(wall.poolForFirstHit, piece => Assert.True(piece == null));

        // Switched to Polish, his next line is Polish, with its own voice.
        RandomTextsWillard texts = willard.GetComponent<RandomTextsWillard>();
        AudioSource voice = willard.GetComponent<AudioSource>();
        DataContainer._instance.UsedLanguage = "Polski";
        int yelled = voice.OneShots.Count;
        // Steps until his voice plays a new one-shot, at most 1000 frames.
        for (int i = 0; i < 1000 && voice.OneShots.Count == yelled; i++) GameLoop.Step();
        string polish = subtitles.text;
        Assert.StartsWith("Willard krzyk ", polish);
        // The line's last character picks the clip: a line ending in 2 gives '2' − '0' = 2, the
        // third clip in downTextsAudios.
        Assert.Equal(texts.downTextsAudios[polish[polish.Length - 1] - '0'], voice.OneShots.Last());
    }

    [Fact]
    public void CalmedWillardYellsEachLineOnceBeforeRepeatingShootsAndFallsSilentWhenThePlayerDies()
    {
        var level = new LevelScene();
        // He starts 250 m off with the calming zone 5 m from him toward the player; the trap zone
        // lies 3 m behind the player.
        WillardAI willard = Willard(level, new Vector3(0f, 0f, 250f));
        WillardController controller = Controller(level, willard, new Vector3(0f, 1f, -40f), new Vector3(0f, 0f, 40f));
        Zone<WillardTriggerActions>("Calming", new Vector3(0f, 1f, 245f), new Vector3(6f, 4f, 1f)).willardAI = willard;
        Zone<DeathTrigger>("Trap", new Vector3(0f, 1f, -3f), new Vector3(6f, 4f, 1f)).enemy = willard.transform;
        RandomTextsWillard texts = willard.GetComponent<RandomTextsWillard>();
        AudioSource voice = willard.GetComponent<AudioSource>();
        GameLoop.Run(0.5f);

        // His cutscene's last frame sets him running; past the calming zone he walks and yells.
        controller.StartRunning();
        GameLoop.Run(1f);
        Assert.True(willard.GetComponent<Animator>().GetBool("other"));
        // The bullet is fired by hand right after he sets off; 3000 frames of subtitles are then
        // gathered.
        willard.bullet.Fire();
        var said = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 3000; i++)
        {
            GameLoop.Step();
            string line = level.tipBox.tipBox.text;
            // Records each change of subtitle, skipping empty text and repeats of the last line.
            if (line != "" && (said.Count == 0 || said[said.Count - 1] != line)) said.Add(line);
            if (i == 450) Assert.Equal(4, level.madness.madnessPoints);   // the bullet has hit
        }
        Assert.True(said.Count >= 4);
        // The first three lines differ, so each line is said once before any repeats, and every
        // voice one-shot matches its line's clip in order.
        Assert.Equal(3, said.GetRange(0, 3).Distinct().Count());
        Assert.All(said, line => Assert.StartsWith("Willard down ", line));
        Assert.Equal(said.Select(line => texts.downTextsAudios[line[line.Length - 1] - '0']), voice.OneShots);

        // The player steps back into a trap and dies: no more lines.
        GameLoop.Press(KeyCode.S);
        // 1 s back with S, about 4 m, reaches the trap at z -3: the player dies, and for 30 s no
        // new line is voiced.
        GameLoop.Run(1f);
        GameLoop.Release(KeyCode.S);
        Assert.Equal(GameManager.PlayerState.death, level.gameManager.playerState);
        int shots = voice.OneShots.Count;
        GameLoop.Run(30f);
        Assert.Equal(shots, voice.OneShots.Count);
    }

    [Fact]
    public void TheDoorShutsBehindWillardAndTheFinalFightPlaysItsSequence()
    {
        var level = new LevelScene();
        WillardAI willard = Willard(level, new Vector3(0f, 0f, 30f));
        WillardController controller = Controller(level, willard, new Vector3(0f, 1f, -40f), new Vector3(0f, 0f, 40f));
        // The door zone lies 10 m ahead, between Willard at z 30 and the player.
        FinalFightDoor door = Zone<FinalFightDoor>("Hall door", new Vector3(0f, 1f, 10f), new Vector3(6f, 4f, 1f));
        door.player = level.player.transform;
        door.monster = willard.transform;
        door.doors = Add<Transform>("Door wings", new Vector3(0f, 0f, 10f));
        door.doors.rotation = Quaternion.Euler(90f, 0f, 0f);   // their up faces away from the hall
        door.doorAnimator = door.doors.gameObject.AddComponent<Animator>();
        FinalFightAnimationController fight = Add<FinalFightAnimationController>("Final fight", Vector3.zero);
        fight.willard = willard.gameObject;
        // Willard is to fall at z 4; Momo waits inactive at (2, 0, 6).
        fight.willardDisplacmentPoint = Add<Transform>("Willard falls", new Vector3(0f, 0f, 4f));
        fight.momo = Add<Transform>("Momo", new Vector3(2f, 0f, 6f)).gameObject;
        fight.momo.SetActive(false);
        fight.cadrsController = controller.cadrsController;
        // The fight controller starts inactive and is enabled by the hall zone at z 1.5.
        fight.gameObject.SetActive(false);
        Zone<ToggleObjects>("Hall", new Vector3(0f, 1f, 1.5f), new Vector3(6f, 4f, 1f)).toEnableObjects.Add(fight.gameObject);
        Animator animator = willard.GetComponent<Animator>();
        GameLoop.Run(0.5f);

        controller.StartRunning();
        // His run past the door zone shuts the doors once, and the door component removes itself.
        GameLoop.Run(2.5f);
        Assert.Equal(new[] { "Close" }, door.doorAnimator.Triggers);
        Assert.Null(door.GetComponent<FinalFightDoor>());

        // His spell has just ended as the player steps into the hall: Willard goes down and stays
        // down, says his last words, Momo comes.
        willard.EndRangeAttack();
        // 0.4 s of walking, about 1.7 m, enters the hall zone: he is placed at z 4, dies, and is
        // switched off with his watcher.
        Walk(0.4f);
        Assert.Equal(new Vector3(0f, 0f, 4f), willard.transform.position);
        Assert.Equal("SetDeath", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.False(willard.enabled);
        Assert.False(willard.headWatcher.enabled);
        Assert.False(willard.isFollowingPlayer);
        // His last words are subtitled and voiced within 1 s; 3.5 s later Momo is active, and 3.5
        // s after that the player's arms play Afraid, unharmed.
        GameLoop.Run(1f);
        Assert.Equal("Willard final talk", level.tipBox.tipBox.text);
        Assert.Equal(new[] { Clip("Willard final talk") }, willard.GetComponent<AudioSource>().OneShots);
        GameLoop.Run(3.5f);
        Assert.True(fight.momo.activeSelf);
        Assert.Equal("SetDeath", animator.Triggers[animator.Triggers.Count - 1]);
        GameLoop.Run(3.5f);
        Assert.Contains("Afraid", level.arms.GetComponent<Animator>().Triggers);
        Assert.Equal(10, level.player.health);
    }

    [Fact]
    public void AtTheElevatorTheCameraWatchesWillardComeAndCastThenThePlayerIsFreedAndHeRuns()
    {
        var level = new LevelScene();
        WillardAI willard = Willard(level, new Vector3(0f, 0f, 30f));
        willard.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        ElevatorWillardEvent elevator = Zone<ElevatorWillardEvent>("Elevator", new Vector3(0f, 1f, 2f), new Vector3(6f, 4f, 1f));
        elevator.willardAi = willard;
        // The camera is to follow Willard's head watcher, and the player is to be moved to the
        // back of the elevator at z -1.
        elevator.target = willard.headWatcher.transform;
        elevator.playerTransform = level.player.transform;
        elevator.playerCameraTransform = level.camera.transform;
        elevator.displaycmentPonint = Add<Transform>("Back of the elevator", new Vector3(0f, 0f, -1f));
        elevator.animator = Add<Animator>("Jonathan's head", new Vector3(0f, 1.7f, 0f));
        elevator.animatorHead = Add<Transform>("Head bone", new Vector3(0f, 1.7f, 0f), elevator.animator.transform);
        // The head animator and the closed door start inactive and the open door active; the event
        // is expected to swap the doors and show the head.
        elevator.animator.gameObject.SetActive(false);
        elevator.toEnable = Add<Transform>("Closed elevator door", Vector3.zero).gameObject;
        elevator.toEnable.SetActive(false);
        elevator.toDisable = Add<Transform>("Open elevator door", Vector3.zero).gameObject;
        // A second zone 9 m ahead, on Willard's way.
        Zone<WillardElevatorEvent>("Before the elevator", new Vector3(0f, 1f, 9f), new Vector3(6f, 4f, 1f)).willardAi = willard;
        Animator animator = willard.GetComponent<Animator>();
        GameLoop.Run(0.5f);

        // 0.5 s of walking, about 2 m, enters the elevator zone; 1.5 s later movement, ray and
        // pause are locked and Willard walks at 2.6 after the player.
        Walk(0.5f);
        GameLoop.Run(1.5f);
        Assert.False(level.fpc.enabled);
        Assert.False(level.ray.enabled);
        Assert.False(level.pause.canOpenPausePanel);
        Assert.True(elevator.toEnable.activeSelf);
        Assert.False(elevator.toDisable.activeSelf);
        Assert.True(elevator.animator.gameObject.activeSelf);
        Assert.Equal(2.6f, willard.speed);
        Assert.Equal(level.player.transform, willard.target.parent);

        // He walks up to the elevator and gathers a spell there.
        GameLoop.Run(8f);
        Assert.False(willard.canMove);
        Assert.Equal("SetRangedAttack", animator.Triggers[animator.Triggers.Count - 1]);
        Assert.True(level.player.transform.position.z < 0f);

        // After the camera has followed the head, the player is freed and Willard runs.
        GameLoop.Run(7f);
        Assert.True(level.fpc.enabled);
        Assert.True(level.ray.enabled);
        Assert.True(level.pause.canOpenPausePanel);
        Assert.False(elevator.animator.enabled);
        Assert.True(willard.isFollowingPlayer);
        Assert.Equal(9f, willard.speed);
        Assert.False(willard.headWatcher.rangeAttackLocked);
    }

    [Fact]
    public void AWatchingCultistWarnsAPlayerWhoHoldsAnItemTooLongAndCatchesOneWhoTakesIt()
    {
        var level = new LevelScene();
        WatcherController guards = Guards();
        HeadWatcher cultist = Cultist(level, new Vector3(0f, 0f, 6f), 1, 0);
        // Yaw 150° leaves it 30° off the line to the player at the origin; the warning is expected
        // to turn it to within 10°.
        cultist.transform.rotation = Quaternion.Euler(0f, 150f, 0f);
        // A takeable candle at eye height, 1.5 m ahead of the player.
        Item candle = Add<Item>("Candle", new Vector3(0f, 1.7f, 1.5f));
        candle.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        candle.id = 3;
        candle.toTake = true;
        candle.sprite = Resources.Load<Sprite>("Items/3");
        AudioSource warnings = guards.GetComponent<AudioSource>();
        GameLoop.Run(1f);
        // After 1 s the cultist has registered with the guards.
        Assert.Equal(new[] { cultist }, guards.watchers);

        // Looked at for more than two seconds under its eyes: the first warning.
        GameLoop.Tap(KeyCode.Mouse0);
        // Three seconds after the tap, viewing has ended, with one soft warning from the guards,
        // one warn clip from the cultist, the subtitle and a Stop trigger.
        GameLoop.Run(3f);
        Assert.False(level.items.viewItemMode);
        Assert.Equal(new[] { guards.softAudio }, warnings.OneShots);
        Assert.Equal("Cultist 1 soft warning", level.tipBox.tipBox.text);
        Assert.Equal(new[] { cultist.warnAudioClip }, cultist.voiceSource.OneShots);
        Assert.Equal(new[] { "Stop" }, cultist.animator.Triggers);
        Vector3 toPlayer = level.player.transform.position - cultist.transform.position;
        Assert.True(Vector3.Angle(cultist.transform.forward, new Vector3(toPlayer.x, 0f, toPlayer.z)) < 10f);
        Assert.False(guards.gameOver);

        // Taken: caught.
        GameLoop.Run(1.5f);
        // After 1.5 s the candle is viewed again and E takes it: caught, with the hard warning and
        // the cultist's catch clip; 3 s later the death screen shows the catch statement.
        GameLoop.Tap(KeyCode.Mouse0);
        GameLoop.Run(1f);
        GameLoop.Tap(KeyCode.E);
        GameLoop.Run(1f);
        Assert.True(guards.gameOver);
        Assert.Equal(GameManager.PlayerState.caught, level.gameManager.playerState);
        Assert.Equal("Cultist 1 hard warning", level.tipBox.tipBox.text);
        Assert.Equal(guards.hardAudio, warnings.OneShots[warnings.OneShots.Count - 1]);
        Assert.Equal(cultist.catchAudioClip, cultist.voiceSource.OneShots[cultist.voiceSource.OneShots.Count - 1]);
        GameLoop.Run(3f);
        Assert.True(level.blackScreen.deathScreen.activeSelf);
        Assert.True(level.blackScreen.catchStatement.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void DraggingADoorUnderACultistsEyesWarnsAndDraggingAgainGetsThePlayerCaught()
    {
        var level = new LevelScene();
        WatcherController guards = Guards();
        HeadWatcher cultist = Cultist(level, new Vector3(3f, 0f, 6f), 2, 1);
        cultist.localRotation = true;   // the head rests as the body turns
        // The body is turned 200° about y; 5 s after the warning the head is expected back in line
        // with it within 1°.
        cultist.transform.parent.rotation = Quaternion.Euler(0f, 200f, 0f);
        Door door = DoorAhead();
        GameLoop.Run(1f);

        // The door is dragged for 1 s without any warning; on release after 2.5 s in all the soft
        // warning shows, with the player not yet caught.
        GameLoop.PressMouse(0);
        GameLoop.Run(1f);
        Assert.True(level.ray.dragging);
        Assert.Empty(guards.GetComponent<AudioSource>().OneShots);
        GameLoop.Run(1.5f);
        GameLoop.ReleaseMouse(0);
        Assert.Equal("Cultist 2 soft warning", level.tipBox.tipBox.text);
        Assert.False(guards.gameOver);

        // The warning turned the player's eyes to the cultist; back to the door, and drag again.
        GameLoop.Run(5f);
        Assert.True(Vector3.Angle(cultist.transform.forward, cultist.transform.parent.forward) < 1f);
        // Mouse X at -1 for 0.2 s turns the view back toward the door before a second 2.5 s drag,
        // which gets the player caught with the door's drag left at 0.
        GameLoop.SetAxis("Mouse X", -1f);
        GameLoop.Run(0.2f);
        GameLoop.SetAxis("Mouse X", 0f);
        GameLoop.PressMouse(0);
        GameLoop.Run(2.5f);
        GameLoop.ReleaseMouse(0);
        Assert.True(guards.gameOver);
        Assert.Equal("Cultist 2 hard warning", level.tipBox.tipBox.text);
        Assert.Equal(GameManager.PlayerState.caught, level.gameManager.playerState);
        Assert.Equal(0f, door.GetComponent<Rigidbody>().drag);
    }

    [Fact]
    public void AGuardedPassageWarnsAPlayerWhoEntersUnderTheEyesOfAWalkingCultistAndCatchesOneWhoStays()
    {
        var level = new LevelScene();
        WatcherController guards = Guards();
        HeadWatcher cultist = Cultist(level, new Vector3(0f, 0f, 8f), 3, 2);
        // The walking cultist is the body, routed between a door at z -10 and an altar at z 20,
        // and facing the player.
        WalkingCultist walker = cultist.transform.parent.gameObject.AddComponent<WalkingCultist>();
        walker.target = level.player.transform;
        walker.rountePoints.Add(Add<Transform>("Door", new Vector3(0f, 0f, -10f)));
        walker.rountePoints.Add(Add<Transform>("Altar", new Vector3(0f, 0f, 20f)));
        walker.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        cultist.GetComponentInParent<Animator>().Play("Base.Walk");
        // The passage zone at z 2 belongs to group 2, the cultist's group.
        Zone<CatchPlayerTrigger>("Passage", new Vector3(0f, 1f, 2f), new Vector3(4f, 4f, 1f)).groupId = 2;
        Animator animator = walker.GetComponent<Animator>();
        GameLoop.Run(1f);
        Assert.Equal(new[] { "Walk" }, animator.Triggers);

        // 0.5 s of walking, about 2 m, enters the passage: a soft warning; staying 8 s more gets
        // the player caught, and the walker stops with Idle.
        Walk(0.5f);
        Assert.Equal("Cultist 3 soft warning", level.tipBox.tipBox.text);
        Assert.False(guards.gameOver);

        GameLoop.Run(8f);
        Assert.True(guards.gameOver);
        Assert.Equal("Cultist 3 hard warning", level.tipBox.tipBox.text);
        Assert.Equal("Idle", animator.Triggers[animator.Triggers.Count - 1]);
    }

    [Fact]
    public void ACultistTalksOnceWithSubtitlesWhileThePlayerStaysNearAndThenGoesAway()
    {
        var level = new LevelScene();
        Add<CultistsTextsController>("Cultists texts", Vector3.zero);
        // Three lines of 2 s each.
        NPCTalking talk = TalkingCultist(level, new Vector3(0f, 0f, 6f), 2, 2f, 2f, 2f);
        // The hearing zone spans z 1 to 7 around the cultist; the leave zone spans z -3 to -2.
        Zone<NPCTipBox>("Hearing", new Vector3(0f, 1f, 4f), new Vector3(8f, 4f, 6f), talk.transform).npcTalking = talk;
        NPCGoAway away = Zone<NPCGoAway>("Leave", new Vector3(0f, 1f, -2.5f), new Vector3(8f, 4f, 1f));
        away.animator = talk.animator;
        LookAtPlayer head = Add<LookAtPlayer>("Head", new Vector3(0f, 1.7f, 6f), talk.animator.transform);
        head.player = level.player.transform;
        Text subtitles = level.tipBox.tipBox;
        GameLoop.Run(0.5f);

        Walk(0.5f);
        Assert.Equal("Cultist 2: \nCultist 2 line 0", subtitles.text);
        Assert.True(talk.audioSource.isPlaying);
        Assert.Equal(new[] { "Talk" }, talk.animator.Triggers);
        Assert.Equal(new[] { 2 }, level.gameManager.talkedWithNPC);
        GameLoop.Run(2f);
        Assert.Equal("Cultist 2: \nCultist 2 line 1", subtitles.text);
        // The head is expected to turn its back, -forward, toward a point 1 m below the player's
        // position, within 1°.
        Vector3 toPlayer = level.player.transform.position - Vector3.up - head.transform.position;
        Assert.True(Vector3.Angle(-head.transform.forward, toPlayer) < 1f);

        // Out of earshot the lines go on unseen; back within it the current one shows again.
        GameLoop.Press(KeyCode.S);
        // 0.8 s back, about 3.4 m, puts the player behind z 1, out of hearing, so the subtitles
        // are empty while the lines go on.
        GameLoop.Run(0.8f);
        GameLoop.Release(KeyCode.S);
        Assert.Equal("", subtitles.text);
        GameLoop.Run(1.5f);
        Assert.Equal("", subtitles.text);
        Walk(0.6f);
        Assert.Equal("Cultist 2: \nCultist 2 line 2", subtitles.text);
        GameLoop.Run(3f);
        // 3 s later the talk is over.
        Assert.False(talk.isTalking);

        // Once only; walking back past the leaving mark sends it away.
        GameLoop.Press(KeyCode.S);
        // 2 s back, about 8.5 m, crosses the leave zone; the talk does not start again, and within
        // 6 s the StartEvent flag is set and the body's object turned off.
        GameLoop.Run(2f);
        GameLoop.Release(KeyCode.S);
        Assert.Single(talk.animator.Triggers);
        Assert.Equal("", subtitles.text);
        GameLoop.Run(2f);
        Assert.True(talk.animator.GetBool("StartEvent"));
        GameLoop.Run(4f);
        Assert.False(talk.animator.gameObject.activeSelf);
    }

    [Fact]
    public void ACultistSwitchesToTheLanguageChosenInThePauseOptionsMidTalk()
    {
        var level = new LevelScene();
        Add<CultistsTextsController>("Cultists texts", Vector3.zero);
        NPCTalking talk = TalkingCultist(level, new Vector3(0f, 0f, 6f), 1, 3f, 3f);
        // Options and Resume buttons are added to the pause menu and wired to ShowOptions and
        // HidePausePanel.
        Button optionsButton = Host.Add<Button>("Options", level.pause.menuGroup.transform);
        optionsButton.onClick.AddListener(level.pause.ShowOptions);
        Button resumeButton = Host.Add<Button>("Resume", level.pause.menuGroup.transform);
        resumeButton.onClick.AddListener(level.pause.HidePausePanel);
        GameLoop.Run(0.5f);
        Walk(0.3f);
        Assert.Equal("Cultist 1: \nCultist 1 line 0", level.tipBox.tipBox.text);

        GameLoop.Tap(KeyCode.Escape);
        optionsButton.onClick.Invoke();
        GameLoop.Run(1f);
        level.settings.settings.languagesListbox.value = 1;
        level.settings.applyButton.onClick.Invoke();
        resumeButton.onClick.Invoke();
        GameLoop.Run(3f);
        Assert.Equal("Kultysta 1: \nKultysta 1 kwestia 1", level.tipBox.tipBox.text);
    }

    [Fact]
    public void PlayingAsAmandaThePlayerCannotRunNorCrouchAndHerLevelComesInTurn()
    {
        var level = new LevelScene();
        IsAmanda amanda = Add<IsAmanda>("Amanda", Vector3.zero);
        amanda.player = level.player.gameObject;
        amanda.fearAudioClips = new System.Collections.Generic.List<AudioClip> { Clip("Amanda afraid") };
        GameObject[] rooms = { Add<Transform>("Nursery", Vector3.zero).gameObject, Add<Transform>("Corridor", Vector3.zero).gameObject };
        foreach (GameObject room in rooms) room.SetActive(false);
        amanda.activatedObjects.AddRange(rooms);
        GameLoop.Run(0.5f);
        // Playing as Amanda sets a controller height of 3, turns off the history panel and gives
        // the madness system her fear clips as groans.
        Assert.Equal(3f, level.controller.height);
        Assert.False(level.gameManager.canOpenHistoryPanel);
        Assert.True(level.madness.isAmanda);
        Assert.Equal(amanda.fearAudioClips, level.madness.groansPool1);

        // Shift held through 1 s of walking still covers only 3.5 to 4.3 m, the plain walking
        // speed of 4.25 m/s, so there is no run.
        GameLoop.Press(KeyCode.LeftShift);
        Walk(1f);
        GameLoop.Release(KeyCode.LeftShift);
        Assert.InRange(level.player.transform.position.z, 3.5f, 4.3f);
        Assert.True(level.controller.isGrounded);

        // Her rooms come on in turn, the nursery first and the corridor 3 s later; 3 s after that
        // the IsAmanda component has destroyed itself, which Unity's bool conversion for objects
        // reports as false.
        GameLoop.Run(4f);
        Assert.True(rooms[0].activeSelf);
        Assert.False(rooms[1].activeSelf);
        GameLoop.Run(3f);
        Assert.True(rooms[1].activeSelf);
        GameLoop.Run(3f);
        Assert.False(amanda);
    }

    [Fact]
    public void PlayingAsJonathanTheRayAndHisObjectsAreOn()
    {
        var level = new LevelScene();
        // The ray starts disabled so that turning it on can only come from IsJonathan.
        level.ray.enabled = false;
        IsJonathan jonathan = Add<IsJonathan>("Jonathan", Vector3.zero);
        jonathan.rayController = level.ray;
        jonathan.activeOnStart = Add<Transform>("Jonathan's flat", Vector3.zero).gameObject;
        jonathan.activatedObject = Add<Transform>("Phone call", Vector3.zero).gameObject;
        jonathan.activeOnStart.SetActive(false);
        jonathan.activatedObject.SetActive(false);
        // At 0.5 s the ray and the flat are on and the phone call still off; by 5.5 s the call is
        // on and the component gone.
        GameLoop.Run(0.5f);
        Assert.True(level.ray.enabled);
        Assert.True(jonathan.activeOnStart.activeSelf);
        Assert.False(jonathan.activatedObject.activeSelf);
        GameLoop.Run(5f);
        Assert.True(jonathan.activatedObject.activeSelf);
        Assert.False(jonathan);
    }

    [Fact]
    public void AfterADragWarningADoorPulledOutOfReachUnderWatchStillGetsThePlayerCaught()
    {
        var level = new LevelScene();
        WatcherController guards = Guards();
        // The same cultist and door as in the drag test, but here the rotation is set on the
        // head's own transform rather than the body.
        Cultist(level, new Vector3(3f, 0f, 6f), 2, 1).transform.rotation = Quaternion.Euler(0f, 200f, 0f);
        DoorAhead();
        GameLoop.Run(1f);
        GameLoop.PressMouse(0);
        GameLoop.Run(2.5f);
        GameLoop.ReleaseMouse(0);
        Assert.Equal("Cultist 2 soft warning", level.tipBox.tipBox.text);

        GameLoop.Run(1.5f);
        GameLoop.SetAxis("Mouse X", -1f);
        GameLoop.Run(0.2f);
        GameLoop.SetAxis("Mouse X", 0f);
        // The second drag is made while backing away with S, so the door ends up out of reach and
        // dragging stops; the player is caught all the same.
        GameLoop.PressMouse(0);
        GameLoop.Press(KeyCode.S);
        GameLoop.Run(2.5f);
        GameLoop.Release(KeyCode.S);
        GameLoop.ReleaseMouse(0);
        Assert.False(level.ray.dragging);
        Assert.True(guards.gameOver);
        Assert.Equal(GameManager.PlayerState.caught, level.gameManager.playerState);
    }
}

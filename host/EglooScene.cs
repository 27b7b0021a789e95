using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Scene Egloo: the level. The penguin starts at x 0 on the ground (top at y 0). To the right a
/// snow bush to hide in, a chest, a pool (x 10 to 14), a fish lying on the far side, the igloo's
/// boundary at x 17 and the exit at x 27. To the left a key, a guard seal at x -10, a sleeping
/// seal at x -20, a second snow bush at x -24.5, a crate with a bottle on it at x -28, the fur
/// seal's door at x -31, a fence and a deep pool (x -42 to -34) with a killer whale, a jellyfish
/// and an octopus.
/// </summary>
public static class EglooScene
{
    /// <summary>
    /// Activation comes only after all the wiring, so the door and the fur seal, and the shout
    /// button and Player, are linked before any of them is activated. The pool's template fish is
    /// in no Activate call.
    /// </summary>
    public static void Build()
    {
        // The penguin's upright colliders are 0.8 high and centred on it, so at y 0.4 its bottom
        // sits on the ground top at y 0.
        GameObject penguin = Penguin.Build(0f, 0.4f);

        // All ground tops are at y 0: Ground spans x -34 to 10, GroundRight 14 to 30 and
        // GroundFarLeft -50 to -42. The gaps are the pools, with floor tops at y -5 (x 10 to 14)
        // and y -6 (x -42 to -34). The deep pool's sides rise from y -6 to -0.6, where each Water
        // strip starts; the strips cover only y -0.6 to -0.4.
        GameObject[] scenery =
        {
            Solid("Ground", -12f, -2.5f, 44f, 5f, "Ground"),
            Solid("GroundRight", 22f, -2.5f, 16f, 5f, "Ground"),
            Solid("GroundFarLeft", -46f, -2.5f, 8f, 5f, "Ground"),
            Solid("PoolFloor", 12f, -5.5f, 4f, 1f, "Ground"),
            Solid("DeepPoolFloor", -38f, -6.5f, 8f, 1f, "Ground"),
            Solid("DeepPoolLeftSide", -41.9f, -3.3f, 0.2f, 5.4f, "Wall"),
            Solid("DeepPoolRightSide", -34.1f, -3.3f, 0.2f, 5.4f, "Wall"),
            Solid("Fence", -33.5f, 0.5f, 0.2f, 1f, "Wall"),
            Solid("LeftWall", -50.5f, 5f, 1f, 10f, "Wall"),
            Solid("RightWall", 30.5f, 5f, 1f, 10f, "Wall"),
            Trigger("Water", 12f, -0.5f, 4f, 0.2f, "Water"),
            Trigger("DeepWater", -38f, -0.5f, 8f, 0.2f, "Water"),
            Trigger("SnowBush", 4f, 1f, 2f, 2f, "Stealth"),
            Trigger("SnowBush", -24.5f, 1f, 2f, 2f, "Stealth"),
            Trigger("End", 27f, 1f, 1f, 2f, "End"),
            Key(-3f, 0.25f),
            Chest(7f, 0.5f)
        };

        GameObject crate = Crate(-28f, 0.5f);
        // The bottle's 0.4 high box, centred at y 1.2, starts at y 1.0, which is the top of the
        // crate's 1 by 1 box centred at 0.5.
        GameObject bottle = Bottle(-28f, 1.2f);
        GameObject furSeal = FurSeal(-31f, 0.4f);
        GameObject door = Root("Door", -31f, 1f);
        Sprite(door, "door_close");
        Add<Door>(door, ("openSprite", new Sprite("door_open")), ("closeSprite", new Sprite("door_close")), ("activeTime", 2f), ("furSeal", furSeal));
        // The fur seal exists before its door, so it gets returnDoor only now; the door got the
        // seal when the door was added.
        Set(furSeal.GetComponent<FurSeal>(), "returnDoor", door);
        GameObject[] enemies =
        {
            Seal("GuardSeal", -10f, 0.4f, 5f, false), Seal("SleepingSeal", -20f, 0.3f, 3.5f, true), crate, bottle, door,
            KillerWhale(-38f, -3f), JellyFish(-36f, -5.7f), Octopus(-40.5f, -5.6f)
        };

        // The boundaries meet at x 17: outdoor spans x -50 to 17 and indoor 17 to 30, both from y
        // -10 to 10.
        GameObject outdoor = Trigger("OutdoorBoundary", -16.5f, 0f, 67f, 20f, "Boundary");
        GameObject indoor = Trigger("IndoorBoundary", 23.5f, 0f, 13f, 20f, "Boundary");
        GameObject sky = Root("Sky", 0f, 6f);
        Sprite(sky, "sky_0");
        GameObject mountains = Root("Mountains", 0f, 4f);
        Sprite(mountains, "mountains_0");

        GameObject play = Root("PlayManager");
        SpriteRenderer outline = Sprite(Child(play, "PlayerOutline"), "outline_0");
        Add<PlayManager>(play, ("playerOutLineRender", outline), ("playerOutLineSprites", new[] { new Sprite("outline_0"), new Sprite("outline_1") }),
                         ("outLineFadeValue", 0.1f), ("outLineFadeSpeed", 0.1f),
                         ("backgroundImage", new[] { sky, mountains }), ("inBoundary", new[] { outdoor }), ("outBoundary", new[] { indoor }));

        GameObject pool = Root("PoolManager");
        Add<PoolManager>(pool, ("objects", new[] { Fish(Root("Fish")) }), ("maxCount", 8));
        // This fish lies past the pool's far edge at x 14. Its 0.4 collider centred at y 0.2
        // reaches down to y 0, and gravity 0 keeps it there.
        GameObject lyingFish = Fish(Root("Fish", 15.5f, 0.2f));

        GameObject camera = Root("Camera");
        camera.AddComponent<CinemachineConfiner2D>();
        camera.AddComponent<ConfinerCacheInit>();
        CinemachineBasicMultiChannelPerlin perlin = camera.AddComponent<CinemachineBasicMultiChannelPerlin>();

        GameObject canvas = Canvas(perlin);
        Player player = penguin.GetComponent<Player>();
        Button(canvas, "ShoutButton").onClick.AddListener(() => player.Shout(true));

        Activate(penguin);
        Activate(scenery);
        Activate(enemies);
        Activate(outdoor, sky, mountains, play, pool, lyingFish, camera, canvas);
    }

    public static GameObject Trigger(string name, float x, float y, float width, float height, string tag)
    {
        GameObject go = Root(name, x, y, tag);
        Box(go, width, height, trigger: true);
        return go;
    }

    public static GameObject Key(float x, float y)
    {
        // The 0.5 box centred at y 0.25 sits on the ground, covering y 0 to 0.5.
        GameObject key = Trigger("Key", x, y, 0.5f, 0.5f, "Untagged");
        Sprite(key, "key_0");
        key.AddComponent<global::Key>();
        return key;
    }

    public static GameObject Chest(float x, float y)
    {
        GameObject chest = Root("Chest", x, y);
        Sprite(chest, "chest_0");
        Animator(chest).enabled = false;
        // Both treasure entries are fish, and their percents add to 100; popOutCount runs from 2
        // to 4.
        Add<TreasureBox>(chest, ("col", Box(chest, 1f, 1f, trigger: true)), ("rayDistance", 0.6f), ("openSprite", new Sprite("chest_1")),
                         ("tresures", new[] { new Treasure { item = EPoolKey.Fish, percent = 70f }, new Treasure { item = EPoolKey.Fish, percent = 30f } }),
                         ("tutorialLevel", ETutorialLevel.Box),
                         ("popOutCount", new Vector2(2f, 4f)), ("popOutXRange", new Vector2(-2f, 2f)), ("popOutYRange", new Vector2(4f, 6f)));
        return chest;
    }

    /// <summary>A fish: its collider on a child tagged Fish, floating until it is popped out.</summary>
    public static GameObject Fish(GameObject fish)
    {
        Sprite(fish, "fish_0");
        Animator(fish);
        fish.AddComponent<Rigidbody2D>().gravityScale = 0f;
        BoxCollider2D col = Box(Child(fish, "FishCollider", tag: "Fish", layer: "Fish"), 0.4f, 0.4f, trigger: true);
        Add<Fish>(fish, ("col", col), ("rayDistance", 0.3f), ("key", EPoolKey.Fish), ("getCount", 1), ("returnItemTime", 0.5f));
        return fish;
    }

    /// <summary>
    /// An enemy's body: its sprite, animator and body, a scan sprite that Player.Shout flashes,
    /// and side colliders on children tagged Enemy, left off for Mover to choose.
    /// </summary>
    private static GameObject Creature(string name, float x, float y, bool flipX, float width, float height, float gravity, params string[] colliders)
    {
        GameObject creature = Root(name, x, y, layer: "Enemy");
        // Sprite names come from the lowercased name, so GuardSeal uses guardseal_0 and
        // scan_guardseal.
        Sprite(creature, name.ToLowerInvariant() + "_0", flipX);
        Animator(creature);
        creature.AddComponent<Rigidbody2D>().gravityScale = gravity;
        GameObject scan = Child(creature, "Scan");
        Sprite(scan, "scan_" + name.ToLowerInvariant(), flipX).color = new Color(1f, 1f, 1f, 0f);
        Animator(scan);
        // Every side collider gets the same width and height; callers resize or shift any that
        // differ afterwards.
        foreach (string collider in colliders)
            Box(Child(creature, collider, tag: "Enemy", layer: "Enemy"), width, height, enabled: false);
        return creature;
    }

    /// <summary>
    /// This searches direct children only and returns the first whose name matches, or null.
    /// </summary>
    private static GameObject Named(GameObject parent, string name)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject.name == name)
                return parent.transform.GetChild(i).gameObject;
        }
        return null;
    }

    /// <summary>
    /// This gives null when the child is missing, so Fields passes null slide colliders for
    /// creatures built without them, such as FurSeal.
    /// </summary>
    private static BoxCollider2D Part(GameObject creature, string name) => Named(creature, name)?.GetComponent<BoxCollider2D>();

    public static GameObject Seal(string name, float x, float y, float sight, bool sleeping)
    {
        GameObject seal = Creature(name, x, y, true, 1.2f, 0.8f, 1f, "LeftCollider", "RightCollider", "LeftSlideCollider", "RightSlideCollider");
        // The slide colliders are wider and lower than the upright 1.2 by 0.8 ones.
        Part(seal, "LeftSlideCollider").size = new Vector2(1.4f, 0.6f);
        Part(seal, "RightSlideCollider").size = new Vector2(1.4f, 0.6f);
        SealData data = ScriptableObject.CreateInstance<SealData>();
        (data.speed, data.upgradedSpeed, data.hp, data.moveChangeTime, data.trackingTime) = (2f, 3f, 1f, 3f, 1.5f);
        (data.goSleepTime, data.soundResponseTime, data.shoutSoundValue, data.trackingDistance, data.upgradedTrakingDistance) = (2f, 0.5f, 8f, sight, sight + 2f);
        Add<Seal>(seal, Fields(seal, ("sealData", data), ("isGuard", !sleeping), ("sleep", sleeping),
                                ("suspicionIcon", Icon(seal, "SuspicionIcon")), ("alertIcon", Icon(seal, "AlertIcon"))));
        return seal;
    }

    private static GameObject FurSeal(float x, float y)
    {
        GameObject seal = Creature("FurSeal", x, y, false, 1.2f, 0.8f, 1f, "LeftCollider", "RightCollider");
        FurSealData data = ScriptableObject.CreateInstance<FurSealData>();
        (data.speed, data.upgradedSpeed, data.hp, data.moveChangeTime) = (2f, 3f, 1f, 3f);
        (data.trackingTime, data.soundResponseTime, data.trackingDistance, data.upgradedTrakingDistance) = (3f, 0.5f, 5f, 7f);
        Add<FurSeal>(seal, Fields(seal, ("sealData", data), ("suspicionIcon", Icon(seal, "SuspicionIcon")), ("alertIcon", Icon(seal, "AlertIcon"))));
        return seal;
    }

    private static GameObject KillerWhale(float x, float y)
    {
        GameObject whale = Creature("KillerWhale", x, y, false, 1.6f, 0.8f, 0f, "LeftCollider", "RightCollider");
        KillerWhaleData data = ScriptableObject.CreateInstance<KillerWhaleData>();
        (data.speed, data.moveChangeTime, data.trackingTime) = (100f, 4f, 2f);
        Add<KillerWhale>(whale, Fields(whale, ("killerWhaleData", data)));
        return whale;
    }

    private static GameObject JellyFish(float x, float y)
    {
        // At y -5.7 its 0.6 high colliders reach down to y -6, the top of the deep pool floor.
        GameObject jelly = Creature("JellyFish", x, y, false, 0.6f, 0.6f, 0.5f, "LeftCollider", "RightCollider", "LeftAttackCollider", "RightAttackCollider");
        // The attack colliders sit 0.6 to each side, one body width out.
        Part(jelly, "LeftAttackCollider").offset = new Vector2(-0.6f, 0f);
        Part(jelly, "RightAttackCollider").offset = new Vector2(0.6f, 0f);
        // Reach spans 1.5 each way from the jellyfish.
        Box(Child(jelly, "Reach"), 3f, 3f, trigger: true);
        JellyFishData data = ScriptableObject.CreateInstance<JellyFishData>();
        (data.speed, data.moveCoolTime, data.attackDelay, data.attckTime, data.attackCoolTime) = (150f, 1.5f, 0.5f, 0.5f, 2f);
        Add<JellyFish>(jelly, Fields(jelly, ("jellyFishData", data), ("leftAttackCollider", Part(jelly, "LeftAttackCollider")),
                                     ("rightAttackCollider", Part(jelly, "RightAttackCollider"))));
        return jelly;
    }

    private static GameObject Octopus(float x, float y)
    {
        // At y -5.6 its 0.8 high colliders also reach the deep pool floor at y -6.
        GameObject octopus = Creature("Octopus", x, y, false, 0.8f, 0.8f, 0f, "LeftCollider", "RightCollider");
        // Both side colliders are triggers, so the octopus blocks nothing.
        Part(octopus, "LeftCollider").isTrigger = true;
        Part(octopus, "RightCollider").isTrigger = true;
        OctopusData data = ScriptableObject.CreateInstance<OctopusData>();
        data.reAttackTime = 2f;
        Add<Octopus>(octopus, Fields(octopus, ("octopusData", data), ("isDamageable", false)));
        return octopus;
    }

    /// <summary>The fields every enemy has, then its own.</summary>
    private static (string, object)[] Fields(GameObject creature, params (string, object)[] own)
    {
        (string, object)[] common =
        {
            ("myScanObj", Named(creature, "Scan")), ("hearSound", true), ("attackDamage", 1f), ("isDamageable", true),
            ("leftCollider", Part(creature, "LeftCollider")), ("rightCollider", Part(creature, "RightCollider")),
            ("leftSlideCollider", Part(creature, "LeftSlideCollider")), ("rightSlideCollider", Part(creature, "RightSlideCollider"))
        };
        // own is appended after common, so a field given in both reaches Add twice, with the
        // creature's own value last.
        return common.Concat(own).ToArray();
    }

    private static GameObject Icon(GameObject creature, string name)
    {
        // The icon sits one unit above the creature and stays hidden until shown; its sprite is
        // the lowercased name, e.g. suspicionicon.
        GameObject icon = Child(creature, name, 0f, 1f);
        Sprite(icon, name.ToLowerInvariant());
        icon.SetActive(false);
        return icon;
    }

    /// <summary>A scan sprite for an object that Player.Shout flashes.</summary>
    private static GameObject ScanSprite(GameObject thing)
    {
        GameObject scan = Child(thing, "Scan");
        Sprite(scan, "scan_" + thing.name.ToLowerInvariant()).color = new Color(1f, 1f, 1f, 0f);
        return scan;
    }

    private static GameObject Crate(float x, float y)
    {
        GameObject crate = Root("Crate", x, y);
        Sprite(crate, "crate_0");
        Animator(crate);
        crate.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        BoxCollider2D col = Box(Child(crate, "CrateCollider", layer: "Object"), 1f, 1f);
        ParticleSystem effect = Child(crate, "BreakEffect").AddComponent<ParticleSystem>();
        Add<SmallWoodBox>(crate, ("col", col), ("rayDistance", 0.6f), ("myScanObj", ScanSprite(crate)), ("boxType", 1),
                          ("tresures", new[] { new Treasure { item = EPoolKey.Fish, percent = 100f } }),
                          ("popOutCount", new Vector2(1f, 2f)), ("popOutXRange", new Vector2(-1f, 1f)), ("popOutYRange", new Vector2(3f, 4f)),
                          ("breakPower", 4f), ("breakEffect", effect), ("breakSoundRange", 9f));
        return crate;
    }

    private static GameObject Bottle(float x, float y)
    {
        GameObject bottle = Root("Bottle", x, y);
        Sprite(bottle, "bottle_0");
        bottle.AddComponent<Rigidbody2D>();
        BoxCollider2D col = Box(Child(bottle, "BottleCollider", layer: "Object"), 0.3f, 0.4f);
        ParticleSystem effect = Child(bottle, "BreakEffect").AddComponent<ParticleSystem>();
        Add<Bottle>(bottle, ("col", col), ("rayDistance", 0.5f), ("myScanObj", ScanSprite(bottle)), ("breakSprite", new Sprite("bottle_1")),
                    ("breakEffect", effect), ("breakPower", 3f), ("breakSoundRange", 9f));
        return bottle;
    }

    private static GameObject Canvas(CinemachineBasicMultiChannelPerlin perlin)
    {
        GameObject canvas = Root("Canvas");

        GameObject hearts = Child(canvas, "Hearts");
        Add<HeartUIController>(hearts, ("heart", Enumerable.Range(0, 3).Select(i => Image(hearts, $"Heart{i}")).ToArray()));

        GameObject air = Child(canvas, "AirUI");
        Add<AirUIController>(air, ("air", Enumerable.Range(0, 3).Select(i => Image(air, $"Air{i}", false).gameObject).ToArray()),
                             ("airOffTime", 1f), ("airOnTime", 0.5f));

        GameObject fish = Child(canvas, "FishUI");
        Add<FishUIController>(fish, ("fishCountTxt", Text(fish, "FishCount", "")));
        GameObject endPanel = Child(fish, "GameEndPanel");
        // Panels are hidden before the canvas is activated, so they start off.
        endPanel.SetActive(false);
        Add<GameEndUIController>(fish, ("gameEndUI", endPanel), ("goLobbyBtn", Button(endPanel, "GameEndLobbyButton")),
                                 ("fishCountTxt", Text(endPanel, "GameEndFishText", "")), ("playTimeTxt", Text(endPanel, "PlayTimeText", "")));

        GameObject ink = Child(canvas, "InkUI");
        Add<InkUIController>(ink, ("inkUI", Image(ink, "Ink", false).gameObject));

        GameObject gauge = Child(canvas, "StealthGauge");
        Add<StealthGaugeUIController>(gauge, ("stealthSlider", Slider(gauge, "GaugeSlider", 8f, 0f)), ("thumbnailImage", Image(gauge, "Thumbnail")),
                                      ("thumbnailSprites", new[] { new Sprite("thumbnail_normal"), new Sprite("thumbnail_angry") }),
                                      ("activeTime", 5f), ("decreaseTime", 1f));

        GameObject over = Child(canvas, "GameOverUI");
        GameObject overPanel = Child(over, "GameOverPanel");
        overPanel.SetActive(false);
        Add<GameOverUIController>(over, ("gameOverUI", overPanel), ("retryButton", Button(overPanel, "RetryButton")),
                                  ("goLobbyBtn", Button(overPanel, "GameOverLobbyButton")));

        GameObject shake = Child(canvas, "CameraShake");
        Add<CameraShakeController>(shake, ("perlin", perlin), ("shakePower", 1f), ("shakeTime", 0.3f));
        return canvas;
    }
}

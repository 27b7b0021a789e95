using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Scene Egloo: the level. The penguin starts at x 0 on the ground (top at y 0); to the left a
/// key, to the right a snow bush to hide in, a chest, a pool (x 10 to 14), a fish lying on the
/// far side, the igloo's boundary at x 17 and the exit at x 27.
/// </summary>
public static class EglooScene
{
    public static void Build()
    {
        GameObject penguin = Penguin.Build(0f, 0.4f);

        GameObject[] scenery =
        {
            Solid("Ground", -15f, -2.5f, 50f, 5f, "Ground"),
            Solid("GroundRight", 22f, -2.5f, 16f, 5f, "Ground"),
            Solid("GroundFarLeft", -49f, -2.5f, 2f, 5f, "Ground"),
            Solid("PoolFloor", 12f, -5.5f, 4f, 1f, "Ground"),
            Solid("DeepPoolFloor", -44f, -6.5f, 8f, 1f, "Ground"),
            Solid("LeftWall", -50.5f, 5f, 1f, 10f, "Wall"),
            Solid("RightWall", 30.5f, 5f, 1f, 10f, "Wall"),
            Trigger("Water", 12f, -0.5f, 4f, 0.2f, "Water"),
            Trigger("DeepWater", -44f, -0.5f, 8f, 0.2f, "Water"),
            Trigger("SnowBush", 4f, 1f, 2f, 2f, "Stealth"),
            Trigger("End", 27f, 1f, 1f, 2f, "End"),
            Key(-3f, 0.25f),
            Chest(7f, 0.5f)
        };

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
        GameObject lyingFish = Fish(Root("Fish", 15.5f, 0.2f));

        GameObject camera = Root("Camera");
        camera.AddComponent<CinemachineConfiner2D>();
        camera.AddComponent<ConfinerCacheInit>();
        CinemachineBasicMultiChannelPerlin perlin = camera.AddComponent<CinemachineBasicMultiChannelPerlin>();

        GameObject canvas = Canvas(perlin);

        Activate(penguin);
        Activate(scenery);
        Activate(outdoor, sky, mountains, play, pool, lyingFish, camera, canvas);
    }

    private static GameObject Trigger(string name, float x, float y, float width, float height, string tag)
    {
        GameObject go = Root(name, x, y, tag);
        Box(go, width, height, trigger: true);
        return go;
    }

    private static GameObject Key(float x, float y)
    {
        GameObject key = Trigger("Key", x, y, 0.5f, 0.5f, "Untagged");
        Sprite(key, "key_0");
        key.AddComponent<global::Key>();
        return key;
    }

    private static GameObject Chest(float x, float y)
    {
        GameObject chest = Root("Chest", x, y);
        Sprite(chest, "chest_0");
        Animator(chest).enabled = false;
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
        endPanel.SetActive(false);
        Add<GameEndUIController>(fish, ("gameEndUI", endPanel), ("goLobbyBtn", Button(endPanel, "GameEndLobbyButton")),
                                 ("fishCountTxt", Text(endPanel, "GameEndFishText", "")), ("playTimeTxt", Text(endPanel, "PlayTimeText", "")));

        GameObject ink = Child(canvas, "InkUI");
        Add<InkUIController>(ink, ("inkUI", Image(ink, "Ink", false).gameObject));

        GameObject gauge = Child(canvas, "StealthGauge");
        Add<StealthGaugeUIController>(gauge, ("stealthSlider", Slider(gauge, "GaugeSlider", 8f, 0f)), ("thumbnailImage", Image(gauge, "Thumbnail")),
                                      ("thumbnailSprites", new[] { new Sprite("thumbnail_normal"), new Sprite("thumbnail_angry") }),
                                      ("activeTime", 5f), ("decreaseTime", 1f));

        GameObject shake = Child(canvas, "CameraShake");
        Add<CameraShakeController>(shake, ("perlin", perlin), ("shakePower", 1f), ("shakeTime", 0.3f));
        return canvas;
    }
}

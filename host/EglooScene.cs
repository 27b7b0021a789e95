using Unity.Cinemachine;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// Scene Egloo: the level.
/// </summary>
public static class EglooScene
{
    public static void Build()
    {
        GameObject ground = Solid("Ground", 0f, -0.5f, 60f, 1f, "Ground");
        GameObject penguin = Penguin.Build(0f, 0.45f);

        GameObject play = Root("PlayManager");
        SpriteRenderer outline = Sprite(Child(play, "PlayerOutline"), "outline_0");
        Add<PlayManager>(play, ("playerOutLineRender", outline), ("playerOutLineSprites", new[] { new Sprite("outline_0"), new Sprite("outline_1") }),
                         ("outLineFadeValue", 0.1f), ("outLineFadeSpeed", 0.1f),
                         ("backgroundImage", new GameObject[0]), ("inBoundary", new GameObject[0]), ("outBoundary", new GameObject[0]));

        GameObject camera = Root("Camera");
        camera.AddComponent<CinemachineConfiner2D>();
        camera.AddComponent<ConfinerCacheInit>();

        Activate(ground, penguin, play, camera);
    }
}

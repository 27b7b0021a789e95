using UnityEngine;
using static SceneBuilder;

/// <summary>
/// The penguin as a level holds it: Player with its PlayerData on the body, its four colliders on
/// children tagged Player, and a sprite whose name ends in a digit.
/// </summary>
public static class Penguin
{
    public static GameObject Build(float x, float y)
    {
        GameObject penguin = Root("Penguin", x, y, layer: "Player");
        Sprite(penguin, "penguin_0");
        Animator(penguin);
        penguin.AddComponent<Rigidbody2D>();

        PlayerData data = ScriptableObject.CreateInstance<PlayerData>();
        data.hp = 3;
        data.speed = 3f;
        data.slowSpeed = 1.5f;
        data.jumpPower = 350f;
        data.attackedFlyPower = 200f;
        data.downAnimChangeValue = -1f;
        data.slideDecreaseTime = 1f;
        data.scanRange = 5f;
        data.visionResponseRange = 3f;
        data.attackedCoolTime = 1f;
        data.blinkTime = 0.1f;
        data.movePossibleCoolTime = 0.5f;
        data.walkSoundValue = 4f;
        data.jumpSoundValue = 8f;
        data.dieSprite = new Sprite("penguin_die_1");

        Add<Player>(penguin, ("playerData", data),
                    ("leftCollider", Side(penguin, "LeftCollider", 0.8f, 0.8f, 0f)),
                    ("rightCollider", Side(penguin, "RightCollider", 0.8f, 0.8f, 0f)),
                    ("leftSlideCollider", Side(penguin, "LeftSlideCollider", 1f, 0.5f, -0.15f)),
                    ("rightSlideCollider", Side(penguin, "RightSlideCollider", 1f, 0.5f, -0.15f)));
        return penguin;
    }

    private static BoxCollider2D Side(GameObject penguin, string name, float width, float height, float offsetY)
    {
        // Side colliders start disabled; Player is handed all four.
        BoxCollider2D side = Box(Child(penguin, name, tag: "Player", layer: "Player"), width, height, enabled: false);
        side.offset = new Vector2(0f, offsetY);
        return side;
    }
}

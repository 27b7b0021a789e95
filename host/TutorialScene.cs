using System.Linq;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// Scene Tutorial: the TutorialManager and its quests in the order of ETutorialLevel, from left
/// to right: walk to both marks, jump to the mark above, slide to the next, hide in the snow
/// bush, take the key and open the chest, spit a fish, swim down to the mark in the pool, then
/// sneak past the sleeping seal to the end. A tutorial restarted on the seal's quest starts
/// before the seal.
/// </summary>
public static class TutorialScene
{
    private static readonly string[] texts =
    {
        "Walk to both marks with A and D",
        "Jump to the mark with Space",
        "Slide to the mark with S",
        "Hide in the snow bush with Left Shift",
        "Take the key and open the chest with G",
        "Spit a fish with C",
        "Swim down to the mark",
        "Sneak past the sleeping seal with Left Control"
    };

    public static void Build()
    {
        bool sealQuest = TutorialEvent.TutorialLevel == (int)ETutorialLevel.Seal;
        GameObject penguin = Penguin.Build(sealQuest ? 23f : 0f, 0.4f);

        GameObject[] moveMarks = { Mark("MoveMarkLeft", -3f, 0.5f, ETutorialLevel.Move), Mark("MoveMarkRight", 3f, 0.5f, ETutorialLevel.Move) };
        GameObject[] jumpMarks = { Mark("JumpMark", 0f, 2.2f, ETutorialLevel.Jump) };
        GameObject[] slideMarks = { Mark("SlideMark", 6f, 0.3f, ETutorialLevel.Slide) };
        GameObject[] swimMarks = { Mark("SwimMark", 19f, -3.5f, ETutorialLevel.Swim) };
        GameObject[] boxObjects = { EglooScene.Key(11.5f, 0.25f), EglooScene.Chest(14f, 0.5f) };
        GameObject[][] marks = { moveMarks, jumpMarks, slideMarks, null, null, null, swimMarks, null };
        foreach (GameObject[] group in marks.Where(group => group != null))
        {
            foreach (GameObject mark in group)
                Set(mark.GetComponent<TutorialTrigger>(), "activeTrigger", group);
        }

        GameObject[] scenery =
        {
            Solid("Ground", 3.5f, -2.5f, 27f, 5f, "Ground"),
            Solid("GroundRight", 30.5f, -2.5f, 19f, 5f, "Ground"),
            Solid("PoolFloor", 19f, -5.5f, 4f, 1f, "Ground"),
            Solid("LeftWall", -10.5f, 5f, 1f, 10f, "Wall"),
            Solid("RightWall", 40.5f, 5f, 1f, 10f, "Wall"),
            EglooScene.Trigger("Water", 19f, -0.5f, 4f, 0.2f, "Water"),
            EglooScene.Trigger("SnowBush", 9f, 1f, 2f, 2f, "Stealth"),
            EglooScene.Trigger("End", 38f, 1f, 1f, 2f, "End"),
            EglooScene.Seal("SleepingSeal", 28f, 0.3f, 3.5f, true)
        };

        GameObject pool = Root("PoolManager");
        Add<PoolManager>(pool, ("objects", new[] { EglooScene.Fish(Root("Fish")) }), ("maxCount", 8));

        GameObject ui = Root("TutorialUI");
        var quests = new Quest[texts.Length];
        for (int i = 0; i < quests.Length; i++)
        {
            quests[i] = new Quest
            {
                text = Text(ui, $"Quest{i}", texts[i], false),
                activeObject = i == (int)ETutorialLevel.Box ? boxObjects : new GameObject[0],
                targetPoint = marks[i] ?? new GameObject[0],
                nextQuestTime = 1f,
                triggerSetting = marks[i] != null
            };
        }
        Add<TutorialManager>(ui, ("quests", quests), ("endingText", Text(ui, "EndingText", "Tutorial complete!", false)));

        Activate(penguin);
        Activate(scenery);
        Activate(pool, ui);
    }

    /// <summary>A mark that completes its quest when the penguin has reached every mark of its group.</summary>
    private static GameObject Mark(string name, float x, float y, ETutorialLevel level)
    {
        GameObject mark = EglooScene.Trigger(name, x, y, 0.6f, 0.6f, "Untagged");
        Sprite(mark, "mark_0");
        Add<TutorialTrigger>(mark, ("tutorialLevel", level));
        return mark;
    }
}

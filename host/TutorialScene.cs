using UnityEngine;
using static SceneBuilder;

/// <summary>
/// Scene Tutorial: the TutorialManager and its quests.
/// </summary>
public static class TutorialScene
{
    public static void Build()
    {
        GameObject ground = Solid("Ground", 0f, -0.5f, 60f, 1f, "Ground");
        GameObject penguin = Penguin.Build(0f, 0.45f);

        GameObject ui = Root("TutorialUI");
        var quests = new Quest[(int)ETutorialLevel.Count];
        for (int i = 0; i < quests.Length; i++)
        {
            quests[i] = new Quest
            {
                text = Text(ui, $"Quest{i}", ((ETutorialLevel)i).ToString(), false),
                activeObject = new GameObject[0],
                targetPoint = new GameObject[0],
                nextQuestTime = 1f
            };
        }
        Add<TutorialManager>(ui, ("quests", quests), ("endingText", Text(ui, "EndingText", "Well done", false)));

        Activate(ground, penguin, ui);
    }
}

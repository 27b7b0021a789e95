/*
 * Shared tutorial progress and events. The static level outlives scene reloads, which lets a
 * reloaded tutorial resume at the same quest.
 */
using UnityEngine;

public class TutorialEvent
{
    public static int TutorialLevel { get; set; } = 0;

    public static event System.Action<ETutorialLevel> QuestCompleted;
    public static event System.Action QuestRestarted;
    public static event System.Action QuestFinished;

    public static void SendQuestCompleted(ETutorialLevel level) => QuestCompleted?.Invoke(level);
    public static void SendQuestRestarted() => QuestRestarted?.Invoke();
    public static void SendQuestFinished() => QuestFinished?.Invoke();
}

/// <summary>
/// Tutorial quests; each value is the index of its quest in TutorialManager's quests.
/// </summary>
public enum ETutorialLevel
{
    None = -1 , Move, Jump, Slide, Stealth, Box, Spit, Swim, Seal, Count
}

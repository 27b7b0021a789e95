/// <summary>
/// Scenes that LoadManager loads by name, so each name is its scene's name.
/// </summary>
public enum ESceneType
{
    None = -1 , Main, Egloo, Tutorial, Count
}

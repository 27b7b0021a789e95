/// <summary>
/// Every sound the game plays; SoundManager indexes SoundData.sounds with the value, so the list
/// follows this order.
/// </summary>
public enum EGameSoundType
{
    None = -1,
    BoxBroken,
    ButtonClick,
    DoorClose,
    DoorOpen,
    GameBGM,
    GameOver,
    GlassBroken,
    ItemGet,
    MainBGM,
    OctopusInk,
    PenguinAttacked,
    PenguinJumpDown,
    PenguinJumpUp,
    PenguinLanding,
    PenguinSliding,
    SceneTransition,
    SealCrying,
    SettingButtonClick,
    TresureBoxOpen,
    TutorialBGM,
    Count
}

/// <summary>
/// Static event that requests a scene load, with a loading screen by default.
/// </summary>
public class LoadEvent
{
    public static event System.Action<ESceneType , bool> LoadScene;
    public static void SendLoadScene(ESceneType sceneType , bool loading = true) => LoadScene?.Invoke(sceneType , loading);
}

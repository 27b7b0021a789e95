/*
 * Static hub of game-wide events, each raised through a Send method that does nothing when no one
 * subscribes. Detection also triggers a camera shake. Player damage has two separate signals: one
 * carries the new heart value and one carries nothing.
 */
using UnityEngine;

public class GameEvent 
{
    public static event System.Action BackgroundActive;
    public static event System.Action CameraShaking;
    public static event System.Action GameFinished;
    public static event System.Action GameOver;
    public static event System.Action OnDetected;
    public static event System.Action OnLost;
    public static event System.Action OnInk;
    public static event System.Action PlayerAttacked;
    public static event System.Action<bool> PlayerNowSwim;
    public static event System.Action<bool> GameStart;
    
    public static event System.Action<int> PlayerFishCountChanged;
    public static event System.Action<float> PlayerHeartValueChanged;

    public static void SendBackgroundActive() => BackgroundActive?.Invoke();
    public static void SendGetFish(int fishCount) => PlayerFishCountChanged?.Invoke(fishCount);
    public static void SendGameFinished() => GameFinished?.Invoke();
    public static void SendGameOver() => GameOver?.Invoke();
    public static void SendOnDetected()
    {
        // Raises two events in order, so detection listeners run before the camera shake starts.
        OnDetected?.Invoke();
        CameraShaking?.Invoke();
    }

    public static void SendOnLost() => OnLost?.Invoke();
    public static void SendOnInk() => OnInk?.Invoke();
    /// <summary>
    /// This overload raises only the heart-value event, while the parameterless overload raises
    /// only the attacked event, so a caller wanting both must call both.
    /// </summary>
    public static void SendPlayerAttacked(float heartValue) => PlayerHeartValueChanged?.Invoke(heartValue);
    public static void SendPlayerNowSwim(bool nowSwim) => PlayerNowSwim?.Invoke(nowSwim);
    public static void SendPlayerAttacked() => PlayerAttacked?.Invoke();
    public static void SendGameStart(bool isStart) => GameStart?.Invoke(isStart);

}

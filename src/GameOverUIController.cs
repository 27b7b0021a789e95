/*
 * Shows the game-over panel with a sound when the game-over event fires, and offers two buttons
 * that play a click sound and request a scene load: retry goes to the Egloo scene and the other
 * button goes to Main. The event and button handlers are attached in OnEnable and detached in
 * OnDisable, so a disabled object gets no callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 게임오버 시 오피뱉쥐 죽었쥐 ~ 난 최강양을 보여주자
/// </summary>
public class GameOverUIController : MonoBehaviour
{
    [SerializeField] private GameObject gameOverUI;
    [SerializeField] private Button retryButton;
    [SerializeField] private Button goLobbyBtn;
    
    private void OnEnable()
    {
        GameEvent.GameOver += ShowGameOverUI;
        retryButton.onClick.AddListener(Retry);
        goLobbyBtn.onClick.AddListener(GoLobby);
    }

    private void OnDisable()
    {
        GameEvent.GameOver -= ShowGameOverUI;
        retryButton.onClick.RemoveListener(Retry);
        goLobbyBtn.onClick.RemoveListener(GoLobby);
    }

    private void Retry()
    {
        // Both buttons are made non-interactable first, so a second click cannot request another
        // load.
        retryButton.interactable = false;
        goLobbyBtn.interactable = false;
        
        SoundEvent.SendPlaySFXSound(EGameSoundType.ButtonClick, transform.position);
        LoadEvent.SendLoadScene(ESceneType.Egloo, true);
    }

    private void GoLobby()
    {
        retryButton.interactable = false;
        goLobbyBtn.interactable = false;
        
        SoundEvent.SendPlaySFXSound(EGameSoundType.ButtonClick, transform.position);
        LoadEvent.SendLoadScene(ESceneType.Main, true);
    }

    private void ShowGameOverUI()
    {
        SoundEvent.SendPlaySFXSound(EGameSoundType.GameOver, transform.position);
        gameOverUI.SetActive(true);
    }
}

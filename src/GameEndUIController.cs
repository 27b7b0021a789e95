/*
 * Shows the end-of-game panel when GameFinished fires, and its button sends the player back to the
 * main scene. Showing the panel sends a game-start event with false. It then fills in the play
 * time from GameManager and the fish count read from a FishUIController on the same object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameEndUIController : MonoBehaviour
{
    [SerializeField] private GameObject gameEndUI;
    [SerializeField] private Button goLobbyBtn;
    [SerializeField] private TextMeshProUGUI fishCountTxt;
    [SerializeField] private TextMeshProUGUI playTimeTxt;

    private FishUIController fishUIController;

    private void Awake()
    {
        // Needs a FishUIController on this same GameObject, whose FishCount holds the last count
        // the HUD received.
        fishUIController = GetComponent<FishUIController>();
    }

    private void OnEnable()
    {
        GameEvent.GameFinished += ShowGameEndUI;
        goLobbyBtn.onClick.AddListener(GoLobby);
    }

    private void OnDisable()
    {
        GameEvent.GameFinished -= ShowGameEndUI;
        goLobbyBtn.onClick.RemoveListener(GoLobby);
    }

    private void GoLobby()
    {
        // The button is disabled first, so repeated clicks don't request the scene load again.
        goLobbyBtn.interactable = false;
        SoundEvent.SendPlaySFXSound(EGameSoundType.ButtonClick, transform.position, false);
        LoadEvent.SendLoadScene(ESceneType.Main, true);
    }

    private void ShowGameEndUI()
    {
        gameEndUI.SetActive(true);

        GameEvent.SendGameStart(false);

        // F2 gives two decimals, e.g. a play time of 83.456 shows as 83.46.
        playTimeTxt.text = $"Play Time: {GameManager.Instance.PlayTime:F2}";
        fishCountTxt.text = $"X {fishUIController.FishCount}";
    }
}

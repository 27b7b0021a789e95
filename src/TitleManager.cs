/*
 * Title screen: its buttons start the game or tutorial scene or open settings, Escape closes
 * settings, and the main music starts on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    [SerializeField] private Button startButton , tutorialButton , settingButton;
 
    private bool clickButton;
    
    private void Awake()
    {
        startButton.onClick.AddListener(() => ButtonClick(ESceneType.Egloo));
        tutorialButton.onClick.AddListener(() => ButtonClick(ESceneType.Tutorial));
        settingButton.onClick.AddListener(() => SettingEvent.SendSettingActive(true, true));
    }

    private void Start()
    {
        SoundEvent.SendPlayBackgroundSound(EGameSoundType.MainBGM);
    }
    

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            SettingEvent.SendSettingActive(false , false);
    }

    private void ButtonClick(ESceneType sceneType)
    {
        // Click guard: the first start or tutorial click locks both buttons, so only one scene
        // load is requested. The settings button stays usable.
        if(clickButton == true)
            return;

        clickButton = true;
        tutorialButton.interactable = false;
        startButton.interactable = false;
        SoundEvent.SendPlaySFXSound(EGameSoundType.ButtonClick , transform.position , false);
        LoadEvent.SendLoadScene(sceneType);
    }
}

/*
 * Singleton that sets full-screen 1920x1080 on awake and times play while the game-start event
 * reports a running game. It also maps the brightness setting onto the colour of the global 2D
 * light.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class GameManager : Singleton<GameManager>
{
    [SerializeField] private Light2D globalLight;

    private float playTime;
    private bool isPlaying;
    
    public float PlayTime => playTime;

    public override void SingletonAwake()
    {
        Screen.SetResolution(1920 , 1080 , true);
    }

    public override void SingletonOnEnable()
    {
        GameEvent.GameStart += PlayStart;
        
        SettingEvent.BrightnessChanged += BrightnessChanged;
    }

    public override void SingletonOnDisable()
    {
        GameEvent.GameStart -= PlayStart;
        
        SettingEvent.BrightnessChanged -= BrightnessChanged;
    }

    public override void SingletonStart()
    {
        base.SingletonStart();
        // Applies the stored brightness at start rather than waiting for a change event.
        BrightnessChanged(SettingManager.Instance.BrightnessValue);
    }

    public override void SingletonUpdate()
    {
        if (isPlaying == true)
            playTime += Time.deltaTime;
    }

    private void BrightnessChanged(float value)
    {
        Color lightValue = globalLight.color;
        // Brightness is read as a percentage: 100 gives white (1,1,1), 50 gives mid grey
        // (0.5,0.5,0.5), and alpha is kept as it was.
        lightValue.r = value / 100f;
        lightValue.g = value / 100f;
        lightValue.b = value / 100f;
        globalLight.color = lightValue;
    }

    private void PlayStart(bool isStart)
    {
        isPlaying = isStart;
        
        if(isPlaying == true)
            playTime = 0f;
    }
}

/// <summary>
/// Static events for opening or closing the settings panel and for changing brightness. The second
/// settings flag defaults to false.
/// </summary>
public class SettingEvent 
{
    public static event System.Action<bool , bool> SettingActive;
    public static event System.Action<float> BrightnessChanged;

    public static void SendSettingActive(bool active, bool know = false) => SettingActive?.Invoke(active, know);
    public static void SendBrightnessChanged(float value) => BrightnessChanged?.Invoke(value);
}

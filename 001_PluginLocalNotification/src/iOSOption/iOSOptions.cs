namespace Plugin.LocalNotification.iOSOption;

public class iOSOptions
{
    public bool HideForegroundAlert { get; set; }

    public bool PlayForegroundSound { get; set; }
}

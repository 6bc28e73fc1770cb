namespace Plugin.LocalNotification.AndroidOption;

public class AndroidOptions
{
    /// <summary>
    /// An ongoing notification; on Windows it picks the incoming-call scenario.
    /// </summary>
    public bool Ongoing { get; set; }
}

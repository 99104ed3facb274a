/// <summary>
/// Intro menu page ids; NoPage is -1, so StartMenu is 0 and PipboyUnavailable 7.
/// </summary>
public enum eIntroMenuPageIds
{
    NoPage = -1,
    StartMenu,
    DisplayMode,
    HardwareInstruction,
    DisplayAreaAdjustement,
    IpAdress,
    PlatformSelect,
    OfflineTransition,
    PipboyUnavailable
}

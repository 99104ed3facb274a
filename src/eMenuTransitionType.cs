/// <summary>
/// Two menu transition kinds, Normal at 0 and Popup at 1.
/// </summary>
public enum eMenuTransitionType
{
    Normal,
    Popup,
}

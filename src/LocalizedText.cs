/// <summary>
/// Holds localization keys as compile-time string constants, each value starting with a dollar
/// sign. Names that differ only in case are separate keys: Yes and YES, No and NO, Back and BACK
/// each map to different values, and Continue and Abort map to $Companion_Continue and
/// $Companion_Abort rather than to $CONTINUE and $ABORT. Every entry except the first nine and the
/// two marker names uses the $Companion_ prefix. Because the members are const, callers compile
/// their values in, so a changed value needs every assembly using it rebuilt. Names and values do
/// not always match, as with NoOfflineDataTitle.
/// </summary>
public static class LocalizedText
{
    public const string Yes = "$Yes";
    public const string YES = "$YES";
    public const string No = "$No";
    public const string NO = "$NO";
    public const string BACK = "$BACK";
    public const string Back = "$Back";
    public const string OK = "$OK";
    public const string ABORT = "$ABORT";
    public const string CONTINUE = "$CONTINUE";

    public const string Continue = "$Companion_Continue";
    public const string Abort = "$Companion_Abort";
    public const string Retry = "$Companion_Retry";
    public const string ChangeConnection = "$Companion_ChangeConnection";
    public const string GoOffline = "$Companion_GoOffline";
    public const string Disconnect = "$Companion_Disconnect";

    public const string SmartGlassConnectionErrorTitle      = "$Companion_SmartGlassConnectionErrorTitle";
    public const string SmartGlassConnectionErrorDescription = "$Companion_SmartGlassConnectionErrorDescription";
    public const string SmartGlassTroubleshoot = "$Companion_SmartGlasstroubleshoot";

    public const string WarnWIFINotEnabledTitle             = "$Companion_WarnWIFINotEnabledTitle";
    public const string WarnWIFINotEnabledDescription       = "$Companion_WarnWIFINotEnabledDescription";

    public const string VersionMismatchTitle                = "$Companion_VersionMismatchTitle";
    public const string VersionMismatchDescription          = "$Companion_VersionMismatchDescription";
    
    public const string PipboyDataErrorTitle                = "$Companion_PipboyDataErrorTitle";
    public const string PipboyDataErrorDescription          = "$Companion_PipboyDataErrorDescription";
    public const string ExitAppTitle                        = "$Companion_ExitAppTitle";
    public const string ExitAppDescription                  = "$Companion_ExitAppDescription";

    public const string NoOfflineDataTitle                  = "$Companion_NoOfflineData";
     
    public const string QuestObjectiveOr      = "$Companion_QuestObjectiveOr";
    public const string QuestObjectiveFailed      = "$Companion_QuestObjectiveFailed";

    public const string EulaLink = "$Companion_EulaLink";
    public const string PrivacyPolicyLink = "$Companion_PrivacyPolicyLink";
    public const string TermsOfServiceLink = "$Companion_TermsOfServiceLink";
    
    public const string CustomDestinationMarkerName = "$PlayerSetMarkerName";
    public const string PowerArmorMarkerName                = "$PowerArmorMarkerName";
}

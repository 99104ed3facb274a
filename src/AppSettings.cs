using System;
using UnityEngine;

/// <summary>
/// The app's settings, kept through PlayerPrefs so that they outlive the app.
/// </summary>
public static class AppSettings
{
    private const string LAST_SUCCESSFUL_IP_KEY = "LastSuccessfulIP";
    private const string LAST_SUCCESSFUL_PLATFORM_KEY = "LastSuccessfulPlatform";
    private const string LAST_SUCCESSFUL_IP_REQUIRES_AUTH_KEY = "LastSuccessfulIPRequiresAuthentication";
    private const string LAST_GAME_VERSION_KEY = "LastGameVersion";
    private const string LAST_GAME_LANGUAGE_KEY = "LastGameLanguage";
    private const string DEFAULT_DISPLAY_MODE_KEY = "DefaultDisplayMode";
    private const string ALWAYS_ASK_FOR_DISPLAY_MODE_KEY = "AlwaysAskForDisplayMode";
    private const string HARDWARE_DISPLAY_SCALE_KEY = "HardwareDisplayScale";
    private const string HARDWARE_DISPLAY_OFFSET_X_KEY = "HardwareDisplayOffsetX";
    private const string HARDWARE_DISPLAY_OFFSET_Y_KEY = "HardwareDisplayOffsetY";
    private const string PIPBOY_EFFECT_COLOR_KEY = "PipboyEffectColor";
    private const string MINIGAME_UNLOCKED_KEY = "MinigameUnlocked_";

    private static readonly Color DEFAULT_PIPBOY_EFFECT_COLOR = new Color(0.1f, 1f, 0.1f);

    /// <summary>
    /// Raised with the new colour when the game changes the Pip-Boy's colour.
    /// </summary>
    public static event Action<Color> PipboyEffectColorChanged = color => { };

    public static bool HasSuccessfulIP
    {
        get { return !string.IsNullOrEmpty(LastSuccessFulIP); }
    }

    public static string LastSuccessFulIP
    {
        get { return PlayerPrefs.GetString(LAST_SUCCESSFUL_IP_KEY, string.Empty); }
    }

    public static ePlatform LastSuccessFulPlatform
    {
        get { return (ePlatform)PlayerPrefs.GetInt(LAST_SUCCESSFUL_PLATFORM_KEY, (int)ePlatform.PC); }
    }

    public static bool LastSuccessfulIPRequiresAuthentication
    {
        get { return PlayerPrefs.GetInt(LAST_SUCCESSFUL_IP_REQUIRES_AUTH_KEY, 0) != 0; }
    }

    public static void SaveSuccessfulConnection(string ip, ePlatform platform, bool requiresAuthentication)
    {
        PlayerPrefs.SetString(LAST_SUCCESSFUL_IP_KEY, ip);
        PlayerPrefs.SetInt(LAST_SUCCESSFUL_PLATFORM_KEY, (int)platform);
        PlayerPrefs.SetInt(LAST_SUCCESSFUL_IP_REQUIRES_AUTH_KEY, requiresAuthentication ? 1 : 0);
        Save();
    }

    public static string LastGameVersion
    {
        get { return PlayerPrefs.GetString(LAST_GAME_VERSION_KEY, string.Empty); }
        set { PlayerPrefs.SetString(LAST_GAME_VERSION_KEY, value); }
    }

    public static eLanguage LastGameLanguage
    {
        get { return eLanguage.GetLanguageFromCode(PlayerPrefs.GetString(LAST_GAME_LANGUAGE_KEY, string.Empty)); }
        set { PlayerPrefs.SetString(LAST_GAME_LANGUAGE_KEY, value.Code); }
    }

    public static ePipboyDisplayMode DefaultDisplayMode
    {
        get { return (ePipboyDisplayMode)PlayerPrefs.GetInt(DEFAULT_DISPLAY_MODE_KEY, (int)ePipboyDisplayMode.Unknown); }
        set { PlayerPrefs.SetInt(DEFAULT_DISPLAY_MODE_KEY, (int)value); }
    }

    public static bool AlwaysAskForDisplayMode
    {
        get { return PlayerPrefs.GetInt(ALWAYS_ASK_FOR_DISPLAY_MODE_KEY, 0) != 0; }
    }

    /// <summary>
    /// A copy of the saved placement; setting it saves a copy.
    /// </summary>
    public static HardwareDisplaySettings HardwareDisplaySettings
    {
        get
        {
            HardwareDisplaySettings settings = new HardwareDisplaySettings();
            settings.Scale = PlayerPrefs.GetFloat(HARDWARE_DISPLAY_SCALE_KEY, 0f);
            settings.Offset = new Vector2(PlayerPrefs.GetFloat(HARDWARE_DISPLAY_OFFSET_X_KEY, 0f), PlayerPrefs.GetFloat(HARDWARE_DISPLAY_OFFSET_Y_KEY, 0f));
            return settings;
        }
        set
        {
            PlayerPrefs.SetFloat(HARDWARE_DISPLAY_SCALE_KEY, value.Scale);
            PlayerPrefs.SetFloat(HARDWARE_DISPLAY_OFFSET_X_KEY, value.Offset.x);
            PlayerPrefs.SetFloat(HARDWARE_DISPLAY_OFFSET_Y_KEY, value.Offset.y);
        }
    }

    public static Color PipboyEffectColor
    {
        get
        {
            string[] rgb = PlayerPrefs.GetString(PIPBOY_EFFECT_COLOR_KEY, string.Empty).Split(',');
            if (rgb.Length != 3)
            {
                return DEFAULT_PIPBOY_EFFECT_COLOR;
            }
            return new Color(ParseFloat(rgb[0]), ParseFloat(rgb[1]), ParseFloat(rgb[2]));
        }
        set
        {
            if (value == PipboyEffectColor)
            {
                return;
            }
            PlayerPrefs.SetString(PIPBOY_EFFECT_COLOR_KEY, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", value.r, value.g, value.b));
            PipboyEffectColorChanged(value);
        }
    }

    public static void UnlockMinigame(eMinigame minigame)
    {
        PlayerPrefs.SetInt(MINIGAME_UNLOCKED_KEY + minigame, 1);
    }

    public static void LockMinigame(eMinigame minigame)
    {
        PlayerPrefs.DeleteKey(MINIGAME_UNLOCKED_KEY + minigame);
    }

    public static bool IsMinigameUnlocked(eMinigame minigame)
    {
        return PlayerPrefs.GetInt(MINIGAME_UNLOCKED_KEY + minigame, 0) != 0;
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    private static float ParseFloat(string value)
    {
        return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }
}

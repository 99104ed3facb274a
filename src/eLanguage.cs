using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A language the game and the app can show, by its code ("en", "fr"...): the game's handshake
/// and the offline data carry the code.
/// </summary>
public class eLanguage
{
    private static readonly List<eLanguage> _all = new List<eLanguage>();

    public static readonly eLanguage English = new eLanguage("en");
    public static readonly eLanguage French = new eLanguage("fr");
    public static readonly eLanguage German = new eLanguage("de");
    public static readonly eLanguage Italian = new eLanguage("it");
    public static readonly eLanguage Spanish = new eLanguage("es");
    public static readonly eLanguage Polish = new eLanguage("pl");
    public static readonly eLanguage Portuguese = new eLanguage("pt");
    public static readonly eLanguage Russian = new eLanguage("ru");
    public static readonly eLanguage Japanese = new eLanguage("ja");
    public static readonly eLanguage Chinese = new eLanguage("zh");

    public string Code { get; private set; }

    private eLanguage(string code)
    {
        Code = code;
        _all.Add(this);
    }

    /// <summary>
    /// The device's language, English when the app has no such language.
    /// </summary>
    public static eLanguage SystemLanguage
    {
        get { return GetLanguageFromCode(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName); }
    }

    /// <summary>
    /// An unknown, empty or null code gives English.
    /// </summary>
    public static eLanguage GetLanguageFromCode(string code)
    {
        return _all.Find(l => string.Equals(l.Code, code, System.StringComparison.OrdinalIgnoreCase)) ?? English;
    }

    public override string ToString()
    {
        return Code;
    }
}

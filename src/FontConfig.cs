using System;
using UnityEngine;

/// <summary>
/// The font configuration file that the renderer loads for one language.
/// </summary>
[Serializable]
public class FontConfig
{
    [SerializeField]
    public string LanguageCode;

    [SerializeField]
    public string FontConfigPath;

    public FontConfig()
    {
    }

    protected internal FontConfig(UIntPtr dummy)
    {
    }
}

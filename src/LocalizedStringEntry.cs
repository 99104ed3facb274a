using System;

/// <summary>
/// One line of a strings file: a "$key" and its text in one language.
/// </summary>
[Serializable]
public class LocalizedStringEntry
{
    public string Key;
    public string Text;

    public LocalizedStringEntry()
    {
    }

    protected internal LocalizedStringEntry(UIntPtr dummy)
    {
    }
}

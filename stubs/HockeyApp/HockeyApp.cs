// Stand-in for the HockeyApp crash-report plugin (not rebuilt): the shells that the engine glue
// creates, each with only the constructor that the glue calls.
using System;

public class HockeyAppIOS
{
    public HockeyAppIOS(UIntPtr dummy)
    {
    }
}

public class HockeyAppManager
{
    public HockeyAppManager(UIntPtr dummy)
    {
    }
}

public class HockeyAppSettings
{
    public HockeyAppSettings(UIntPtr dummy)
    {
    }
}

using System;

/// <summary>
/// Named only by the engine glue (CyActivator); no file says more, so it holds only the
/// constructor that the glue calls.
/// </summary>
public class cy
{
    protected internal cy(UIntPtr dummy)
    {
    }
}

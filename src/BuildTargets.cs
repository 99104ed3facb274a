using System;

/// <summary>
/// Named only by the engine glue (BuildTargetsActivator and its Layer and Level activators); no
/// file says more, so it holds only the constructors that the glue calls.
/// </summary>
public class BuildTargets
{
    protected internal BuildTargets(UIntPtr dummy)
    {
    }

    public class Layer
    {
        protected internal Layer(UIntPtr dummy)
        {
        }
    }

    public class Level
    {
        protected internal Level(UIntPtr dummy)
        {
        }
    }
}

using Scaleform;

public class MinigameTutorialOverlayMovie : MenuMovie
{
    public MinigameTutorialOverlayMovie(SFManager sfmgr, SFMovieCreationParams cp) : base(sfmgr, cp)
    {
    }

    protected internal MinigameTutorialOverlayMovie(System.UIntPtr dummy) : base(dummy) { }

    /// <summary>
    ///     Make sure we never accept touch events, so the user cannot click through the swf into the highlighted gameobjects
    /// </summary>
    /// <returns>always false</returns>
    public override bool AcceptTouchEvents()
    {
        return false;
    }

    public override bool AcceptMouseEvents()
    {
        // Mouse, char and key input are refused for the same reason as touch. This movie only
        // displays.
        return false;
    }

    public override bool AcceptCharEvents()
    {
        return false;
    }

    public override bool AcceptKeyEvents()
    {
        return false;
    }
}

using UnityEngine;

public class DisplayAdjustmentMenu : CompanionFlashMenu<IntroMenuMovie>
{
    public DisplayAdjustmentMenu() { }

    protected internal DisplayAdjustmentMenu(System.UIntPtr dummy) : base(dummy) { }

    protected override void OnFlashReady()
    {
        base.OnFlashReady();

        // Show the display area adjustment page of the intro menu movie
        _movie.ChangePage(eIntroMenuPageIds.DisplayAreaAdjustement);
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Exposes the movie itself as context data for whatever opens next.
    /// </summary>
    public override object GetContextData()
    {
        return _movie;
    }
}

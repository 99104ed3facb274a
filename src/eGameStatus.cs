using System.Collections.Generic;

/// <summary>Game status list</summary>
public class eGameStatus {

    /// <summary>Internal ctor</summary>
    private eGameStatus(string key, eUIRestriction restriction) {
        // Each instance adds itself to All as it is built, so All lists the statuses in
        // declaration order. Static initializers run top to bottom, so All must stay declared
        // above the first status; if it were moved below, All would still be null here and the
        // type would fail to initialize.
        this.Key = key;
        // The constructor is private, so the statuses declared here are the whole set. Several of
        // them share a restriction, so only Key tells them apart.
        this.Restriction = restriction;

        // Auto register
        All.Add(this);
    }

    /// <summary>All registered items</summary>
    public static readonly List<eGameStatus> All = new List<eGameStatus>();

    /// <summary>Data is unreachable, for example when Pipboy not connected</summary>
    public static readonly eGameStatus DataNotAvailable = new eGameStatus("isdataunavailable", eUIRestriction.Unavailable);

    /// <summary>Player is dead</summary>
    public static readonly eGameStatus PlayerDead = new eGameStatus("isplayerdead", eUIRestriction.ReadOnly);

    /// <summary>User is in main (ESC) menu</summary>
    public static readonly eGameStatus MenuOpen = new eGameStatus("ismenuopen", eUIRestriction.ReadOnly);

    /// <summary>Explicit no pipboy equipped</summary>
    public static readonly eGameStatus PipboyNotEquipped = new eGameStatus("ispipboynotequipped", eUIRestriction.PipboyNotEquiped);

    /// <summary>User is in VATS menu</summary>
    public static readonly eGameStatus InVats = new eGameStatus("isinvats", eUIRestriction.ReadOnly);

    /// <summary>VATS replay</summary>
    public static readonly eGameStatus InVatsPlayback = new eGameStatus("isinvatsplayback", eUIRestriction.ReadOnly);

    /// <summary>Cutsceens and etc</summary>
    public static readonly eGameStatus InAnimation = new eGameStatus("isinanimation", eUIRestriction.ReadOnly);

    /// <summary>Figurines, and such</summary>
    public static readonly eGameStatus InAutoVanity = new eGameStatus("isinautovanity", eUIRestriction.ReadOnly);

    /// <summary>Locks Pipboy movement functionality</summary>
    public static readonly eGameStatus MovementLocked = new eGameStatus("isplayermovementlocked", eUIRestriction.ReadOnly);

    /// <summary>Locks Pipboy interaction</summary>
    public static readonly eGameStatus PipboyLocked = new eGameStatus("isplayerpipboylocked", eUIRestriction.ReadOnly);

    /// <summary>Player is in dialog</summary>
    public static readonly eGameStatus InDialog = new eGameStatus("isplayerindialogue", eUIRestriction.FullAccess);

    /// <summary>Game is loading</summary>
    public static readonly eGameStatus Loading = new eGameStatus("isloading", eUIRestriction.FullAccess);

    /// <summary>Base key for all items</summary>
    public string Key { get; private set; }

    /// <summary>As it says: Gets applied restriction</summary>
    public eUIRestriction Restriction { get; private set; }
}

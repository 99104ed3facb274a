/// <summary>
/// Minigame ids 0 to 4; Count is 5, the number of members before it.
/// </summary>
public enum eMinigame
{
    AtomicCommand,
    ZetaInvaders,
    PipFall,           
    RedMenace,  
    Grognak,
    Count
}

/*
 * Callbacks for one selected holotape game id or a games-page Scaleform value.
 */
using Scaleform;

public interface IMinigamesSelector
{
    void OnHolotapeGameSelected(string holotapeGameId);
    void OnHolotapeGamesSelected(Scaleform.Value holotapeGamesPageValue);
}

/*
 * Maps holotape game ids from the Flash page to minigame values. When the games page opens, it
 * saves unlock state, sends each game's availability, then asks the page to refresh once. Choosing
 * a game fires that minigame's selection trigger.
 */
using System.Collections.Generic;

public class MinigamesSelector : IMinigamesSelector
{
	private static readonly Dictionary<string, eMinigame> HOLOTAPE_GAMES = new Dictionary<string, eMinigame>
	{
		{"AtomicCommand",   eMinigame.AtomicCommand},
		{"ZetaInvaders",    eMinigame.ZetaInvaders},
		{"PipFall",         eMinigame.PipFall},
		{"RedMenace",       eMinigame.RedMenace},
		{"Grognak",         eMinigame.Grognak}
	};

	public MinigamesSelector() { }

	protected internal MinigamesSelector(System.UIntPtr dummy) { }

	public void OnHolotapeGamesSelected(Scaleform.Value holotapeGamesPageValue)
	{
		ManagerSingleton<PipboyDataManager>.Instance.SaveHolotapeGameUnlocks();
		
		foreach (KeyValuePair<string, eMinigame> holotapeGame in HOLOTAPE_GAMES)
		{
			setHolotapeGameAvailability(holotapeGamesPageValue,
			                            holotapeGame.Key,
			                            AppSettings.IsMinigameUnlocked(holotapeGame.Value));
		}
		
		// Runs once after all five availability flags are set, so the page redraws with the full
		// set.
		holotapeGamesPageValue.Invoke("UpdateHolotapeGames");
	}

	public void OnHolotapeGameSelected(string holotapeGameId)
	{
		eMinigame minigame;
		// Ids not in the table are ignored, and no trigger fires.
		if (!HOLOTAPE_GAMES.TryGetValue(holotapeGameId, out minigame))
		{
			return;
		}

		FlowTrigger.GetMinigameSelectionTrigger(minigame).Fire();
	}

	private void setHolotapeGameAvailability(Scaleform.Value holotapeGamesPageValue, string holotapeGameId, bool available)
	{
		holotapeGamesPageValue.Invoke("SetHolotapeGameAvailability", holotapeGameId, available);
	}
}

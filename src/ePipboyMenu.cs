/*
 * Class-based enumeration of Pipboy menus, each tying a menu class to a data group, a movie page
 * and a tab on that page. The constructor appends every instance to All and sets Index to its
 * position, so declaration order fixes the indices: Stats is 0 and PlayerInfo is 9. All must stay
 * declared above the instances, because static initializers run in text order and the list would
 * otherwise still be null when the constructor runs.
 */
using System;
using System.Collections.Generic;
public class ePipboyMenu
{
	/// <summary>
	/// Tab value for a menu that has no tab on its page, equal to uint.MaxValue.
	/// </summary>
	public const uint NO_TABS = 0xFFFFFFFFU;

	public static readonly List<ePipboyMenu> All = new List<ePipboyMenu>();
	
	/// <summary>
	/// Stats, Special and Perks share the Start page as tabs 0, 1 and 2.
	/// </summary>
	public static readonly ePipboyMenu Stats = new ePipboyMenu(
		typeof(PipboyStatsMenu),
		PipboyDataManager.eDataGroup.Stats,
		PipboyMenuMovie.ePage.Start,
		0);

	public static readonly ePipboyMenu Special = new ePipboyMenu(
		typeof(PipboySpecialMenu),
		PipboyDataManager.eDataGroup.Special,
		PipboyMenuMovie.ePage.Start,
		1);

	public static readonly ePipboyMenu Perks = new ePipboyMenu(
		typeof(PipboyPerksMenu),
		PipboyDataManager.eDataGroup.Perks,
		PipboyMenuMovie.ePage.Start,
		2);

	public static readonly ePipboyMenu Inventory = new ePipboyMenu(
		typeof(PipboyInventoryMenu),
		PipboyDataManager.eDataGroup.Inventory,
		PipboyMenuMovie.ePage.INV,
		NO_TABS);

	public static readonly ePipboyMenu Quest = new ePipboyMenu(
		typeof(PipboyQuestMenu),
		PipboyDataManager.eDataGroup.Quest,
		PipboyMenuMovie.ePage.DATA,
		0);

	public static readonly ePipboyMenu Workshop = new ePipboyMenu(
		typeof(PipboyWorkshopMenu),
		PipboyDataManager.eDataGroup.Workshop,
		PipboyMenuMovie.ePage.DATA,
		1);

	public static readonly ePipboyMenu Log = new ePipboyMenu(
		typeof(PipboyLogMenu),
		PipboyDataManager.eDataGroup.Log,
		PipboyMenuMovie.ePage.DATA,
		2);

	public static readonly ePipboyMenu Map = new ePipboyMenu(
		typeof(PipboyMapMenu),
		PipboyDataManager.eDataGroup.Map,
		PipboyMenuMovie.ePage.MAP,
		NO_TABS);

	public static readonly ePipboyMenu Radio = new ePipboyMenu(
		typeof(PipboyRadioMenu),
		PipboyDataManager.eDataGroup.Radio,
		PipboyMenuMovie.ePage.RADIO,
		0);
	
	/// <summary>
	/// PlayerInfo belongs to no page and no tab.
	/// </summary>
	public static readonly ePipboyMenu PlayerInfo = new ePipboyMenu(
		typeof(PipboyPlayerInfoMenu),
		PipboyDataManager.eDataGroup.PlayerInfo,
		PipboyMenuMovie.ePage.NONE,
		NO_TABS);

	private ePipboyMenu(Type type, PipboyDataManager.eDataGroup dataGroup, PipboyMenuMovie.ePage page, uint tab)
	{
		this.Type = type;
		this.DataGroup = dataGroup;
		this.Page = page;
		this.Tab = tab;
		// Index is the count before the add, so Radio, the ninth instance, gets 8.
		this.Index = All.Count;
		All.Add(this);
	}

	public Type Type { get; private set; }
	public PipboyDataManager.eDataGroup DataGroup { get; private set; }
	public PipboyMenuMovie.ePage Page { get; private set; }
	public uint Tab { get; private set; }
	public int Index { get; private set; }
}

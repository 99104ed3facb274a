/// <summary>
/// Two menu lifetime choices, named for the event that destroys the menu.
/// </summary>
public enum eMenuPersistence
{
	DestroyUponOpeningAnotherMenu,
	DestroyUponLeavingState
}

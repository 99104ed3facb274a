/*
 * Registers a "PlayerPref" debug-menu page built from this component, removed in OnDestroy only
 * while the menu is valid; its one entry calls PlayerPrefs.DeleteAll, erasing every stored
 * preference key.
 */
using UnityEngine;
using GameFramework;
using GameFramework.debug;
using GameFramework.debug.control;

public class PlayerPrefCheat : MonoBehaviour
{
	Page	_cheatPage;

	// Use this for initialization
	public void Start () {
		_cheatPage = new ObjectPage( "PlayerPref", this );
		ManagerSingleton< DebugMenu >.Instance.Add( _cheatPage );
	}
	 
	public void OnDestroy()
	{
		if( ManagerSingleton< DebugMenu >.IsValid() == true )
		{
			ManagerSingleton< DebugMenu >.Instance.Remove( _cheatPage );
		}
	}

	[DebugMenuInvoke( "Clear Player Pref" )]
	public void ClearPlayerPref()
	{
		PlayerPrefs.DeleteAll();
	}
}

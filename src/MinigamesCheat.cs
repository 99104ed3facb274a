/*
 * Registers a "Minigames" debug-menu page built from this component and removes it in OnDestroy;
 * its two entries lock or unlock every minigame through AppSettings.
 */
using UnityEngine;
using GameFramework;
using GameFramework.debug;
using GameFramework.debug.control;

public class MinigamesCheat : MonoBehaviour
{
	Page	_cheatPage;

	public MinigamesCheat() { }

	protected internal MinigamesCheat(System.UIntPtr dummy) : base(dummy) { }

	// Use this for initialization
	public void Start () {
		_cheatPage = new ObjectPage( "Minigames", this );
		ManagerSingleton< DebugMenu >.Instance.Add( _cheatPage );
	}
	 
	public void OnDestroy()
	{
		if( ManagerSingleton< DebugMenu >.IsValid() == true )
		{
			ManagerSingleton< DebugMenu >.Instance.Remove( _cheatPage );
		}
	}

	[DebugMenuInvoke( "Unlock all" )]
	public void UnlockAll()
	{
		// Count is only the loop bound, so each value from 0 to Count-1 is cast back to eMinigame
		// and unlocked.
		for( int i = 0; i < (int)eMinigame.Count; ++i )
		{
			AppSettings.UnlockMinigame( (eMinigame)i );
		}
	}

	[DebugMenuInvoke( "Lock all" )]
	public void LockAll()
	{
		for( int i = 0; i < (int)eMinigame.Count; ++i )
		{
			AppSettings.LockMinigame( (eMinigame)i );
		}
	}
}

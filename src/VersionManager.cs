/*
 * Exposes the build version string from a BuildVersion asset on a debug menu page.
 */
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;
using UnityEngine.Serialization;

public class VersionManager : MonoBehaviour
{
	[SerializeField]
	protected BuildVersion _buildVersionScriptable;

	[DebugMenuInspect]
	string _buildVersion;

	ObjectPage _debugPage;

	void Awake()
	{
		_buildVersion = _buildVersionScriptable.Version;
	}

	public void Update()
	{
		// Registers the page on the first Update, after Awake has copied the version.
		if (_debugPage == null)
		{
			_debugPage = new ObjectPage("Version", this);
			ManagerSingleton<DebugMenu>.Instance.Add(_debugPage);
		}
	}
}

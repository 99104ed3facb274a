using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Assets that exist in several versions, one for each game version from which it applies. For
/// example "Map.swf" from 1.0.0.0 at "Map.swf" and from 1.2.0.0 at "1.2/Map.swf".
/// </summary>
public class VersionedAssetsDictionary : ScriptableObject
{
	[Serializable]
	public class VersionedAsset
	{
		[SerializeField]
		public string Path;

		[SerializeField]
		public Version Version;

		[SerializeField]
		public string VersionedPath;
	}

	[SerializeField]
	protected List<VersionedAsset> _assets = new List<VersionedAsset>();

	private Dictionary<string, List<VersionedAsset>> _assetsByPath;

	/// <summary>
	/// Must run before GetCompatibleVersionPath.
	/// </summary>
	public void Init()
	{
		_assetsByPath = new Dictionary<string, List<VersionedAsset>>();
		foreach (VersionedAsset asset in _assets)
		{
			List<VersionedAsset> versions;
			if (!_assetsByPath.TryGetValue(asset.Path, out versions))
			{
				versions = new List<VersionedAsset>();
				_assetsByPath[asset.Path] = versions;
			}
			versions.Add(asset);
		}
	}

	/// <summary>
	/// The path of the newest version of the asset that is not above the game's version (the
	/// newest of all when the version is null); the path itself when no version applies.
	/// </summary>
	public string GetCompatibleVersionPath(string path, Version gameVersion)
	{
		List<VersionedAsset> versions;
		VersionedAsset best = null;
		if (_assetsByPath.TryGetValue(path, out versions))
		{
			foreach (VersionedAsset asset in versions)
			{
				if ((gameVersion == null || asset.Version <= gameVersion) && (best == null || asset.Version > best.Version))
				{
					best = asset;
				}
			}
		}
		return best != null ? best.VersionedPath : path;
	}
}

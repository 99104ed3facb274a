using System;
using UnityEngine;

/// <summary>
/// The asset that holds the build's version string.
/// </summary>
public class BuildVersion : ScriptableObject
{
	[SerializeField]
	protected string _version = string.Empty;

	public string Version { get { return _version; } }

	public BuildVersion()
	{
	}

	protected internal BuildVersion(UIntPtr dummy) : base(dummy)
	{
	}
}

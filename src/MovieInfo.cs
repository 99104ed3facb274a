/*
 * Asset holding the settings for one Flash movie: its swf path, versioning flag, depth, aspect
 * ratio, background colour, unload rule, render-target ratio and screen prefab, each exposed
 * read-only to code.
 */
using UnityEngine;

public class MovieInfo : ScriptableObject
{
	private const float RENDER_TARGET_RATIO_DEFAULT = 0.7f;
	[SerializeField] protected string _swfPath;
	[SerializeField] protected bool _versioned;
	[SerializeField] protected int _depth;
	[SerializeField] protected float _swfAspectRatio;
	[SerializeField] protected Color _backgroundColor;
	[SerializeField] protected bool _unloadWhenNotInUse;
	/// <summary>
	/// New assets start at 0.7; a value saved in the asset replaces it.
	/// </summary>
	[SerializeField] protected float _renderTargetRatio = RENDER_TARGET_RATIO_DEFAULT;
	[SerializeField] protected ScaleformRenderTextureSetup _screenPrefab;
	public string SwfPath { get { return _swfPath; } }
	public bool Versioned { get { return _versioned; } }
	public int Depth { get { return _depth; } }
	public float SwfAspectRatio { get { return _swfAspectRatio; } }
	public Color BackgroundColor { get { return _backgroundColor; } }
	public bool UnloadWhenNotInUse { get { return _unloadWhenNotInUse; } }
	public float RenderTargetRatio { get { return _renderTargetRatio; } }
	public ScaleformRenderTextureSetup ScreenPrefab { get { return _screenPrefab; } }
}

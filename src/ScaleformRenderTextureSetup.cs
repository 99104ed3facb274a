/*
 * Sizes and places a mesh so that a render texture fills either the whole orthographic camera view
 * or a window set by hardware display settings, keeping the source aspect ratio. Update reads the
 * current settings each frame and passes them to a CachedValue, which sets dirty flags only when
 * they differ from the last values it stored. Update then writes the mesh position or scale only
 * for the flags that are set, and clears them. The Unity_ methods read and write the serialized
 * fields in one fixed order. The static methods let handle-based callers reach the fields, the
 * properties and the lifecycle methods.
 */
using UnityEngine;

/// <summary>
/// Sets up a quad that renders a full screen RenderTexture.
/// </summary>
public class ScaleformRenderTextureSetup : UnityEngine.MonoBehaviour, UnityEngine.IUnitySerializable
{
    /// <summary>
    /// The physical world AABB mesh to contain mesh, for positioning
    /// </summary>
	[SerializeField] protected Transform _mesh;

    /// <summary>
    /// A reference to Renderer object
    /// </summary>
	[SerializeField] protected Renderer _renderer;

    /// <summary>
    /// Indicate whether render texture should fullscreen.
    /// </summary>
	[SerializeField] protected bool _fullScreen;

    /// <summary>
    /// Source RenderTexture's aspect ratio
    /// </summary>
    [SerializeField] protected float _sourceAspectRatio;

    /// <summary>
    /// For containing hardwareSetting information
    /// </summary>
	[SerializeField] protected HardwareDisplaySettings _hardwareSetting;

	/// <summary>
	/// Set once in Awake from Camera.main and never refreshed, so if there is no main camera at
	/// that moment, Update does nothing for the life of this component.
	/// </summary>
	private Camera _camera;

	/// <summary>
	/// Keeps the values last written to the mesh so that Update can skip transform writes when
	/// nothing has changed.
	/// </summary>
	private CachedValue _transformCache = new CachedValue();

    public ScaleformRenderTextureSetup()
    {
    }

    protected internal ScaleformRenderTextureSetup(System.UIntPtr dummy) : base(dummy)
    {
    }

    /// <summary>
    /// The reference to the mesh renderer.
    /// </summary>
    public Renderer Renderer { get { return _renderer; } }

    /// <summary>
    /// True if RenderTexture is rendering at fullscreen; otherwise, false.
    /// </summary>
    public bool FullScreen { get { return this._fullScreen; } set { this._fullScreen = value; } }

    /// <summary>
    /// Source RenderTexture's aspect ratio
    /// </summary>
    public float SourceAspectRatio { get { return this._sourceAspectRatio; } set { this._sourceAspectRatio = value; } }


    /// <summary>
    /// Hardware setting information
    /// </summary>
    public HardwareDisplaySettings HardwareSetting { get { return this._hardwareSetting; } set { this._hardwareSetting = value; } }

    /// <summary>
    /// Runs before Update, so Update sees whatever camera was tagged as main at that time.
    /// </summary>
    private void Awake()
    {
        _camera = Camera.main;
    }

    private void Update()
    {
        // Without both a mesh and a camera, neither the cache nor the dirty flags change.
        if (_mesh != null && _camera != null)
        {
            if (_fullScreen)
            {
                // Both mode paths share the cached z and aspect ratio, so switching modes sets
                // both flags because the stored fullScreen value differs.
                _transformCache.UpdateFullscreenData(_fullScreen, _mesh.position.z, _camera.orthographicSize, _sourceAspectRatio);
                if (_transformCache.HasPositionChanged())
                {
                    // Centres the quad on the origin and keeps its z, so fullscreen mode ignores
                    // the hardware offset.
                    this._mesh.position = new Vector3(0.0f, 0.0f, _mesh.position.z);
                }
                if (_transformCache.HasScaleChanged())
                {
                    // An orthographic size is half the view height, so doubling it fills the view.
                    // For example, size 5 and aspect 1.778 give a scale of (17.78, 10, 1).
                    this._mesh.localScale = new Vector3(_camera.orthographicSize * this._sourceAspectRatio * 2.0f, _camera.orthographicSize * 2.0f, 1.0f);
                }
            }
            else
            {
                // In window mode, HardwareSetting must be non-null, because its Offset and Scale
                // are read here.
                _transformCache.UpdateWindowData(_fullScreen, _hardwareSetting.Offset.x, _hardwareSetting.Offset.y, _mesh.position.z, _hardwareSetting.Scale, _sourceAspectRatio);
                if (_transformCache.HasPositionChanged())
                {
                    this._mesh.position = new Vector3(_hardwareSetting.Offset.x, _hardwareSetting.Offset.y,_mesh.position.z);
                }
                if (_transformCache.HasScaleChanged())
                {
                    // The height is taken from Scale and the width is that height times the aspect
                    // ratio. For example, Scale 2 and aspect 1.5 give (3, 2, 1).
                    this._mesh.localScale = new Vector3(this._hardwareSetting.Scale * this._sourceAspectRatio, this._hardwareSetting.Scale, 1.0f);
                }
            }
            // Clearing after applying the changes means that each change moves the transform in
            // one frame only, until an input differs again.
            _transformCache.ClearCache();
        }
    }

    /// <summary>
    /// Caches transform sets if they are changed.
    /// </summary>
    private class CachedValue
    {
        /// <summary>
        /// These are separate bits, so position and scale changes can be recorded and tested on
        /// their own in _dirtyFlags.
        /// </summary>
        const int _FLAG_POSITION_CHANGED = 1;
        const int _FLAG_SCALE_CHANGED = 2;

        /// <summary>
        /// These hold the last values that were compared. A field is updated only inside the branch
        /// that found a change, and only for the values that branch tests.
        /// </summary>
        float _mesh_position_z;
        float _camera_orthographicSize;
        float _sourceAspectRatio;
        float _hardwareSetting_Offset_x;
        float _hardwareSetting_Offset_y;
        float _hardwareSetting_Scale;
        bool  _fullScreen;

        /// <summary>
        /// Bits are only ever added by the Update methods and are reset only by ClearCache.
        /// </summary>
        int _dirtyFlags;

        /// <returns> True, if transform position has been changed; otherwise, false. </returns>
        public bool HasPositionChanged()
        {
            return (_dirtyFlags & _FLAG_POSITION_CHANGED) != 0;
        }

        /// <returns> True, if transform scale has been changed; otherwise, false. </returns>
        public bool HasScaleChanged()
        {
            return (_dirtyFlags & _FLAG_SCALE_CHANGED) != 0;
        }

        /// <summary>
        /// Caches the fullscreen render texture transform values if has been changed.
        /// </summary>
        /// <param name="fullScreen">If render texture rendering at full screen.</param>
        /// <param name="mesh_position_z">Z value for position.</param>
        /// <param name="camera_orthographicSize">Orthographicsize.</param>
        /// <param name="sourceAspectRatio">Aspect ratio of render texture</param>
        public void UpdateFullscreenData(bool fullScreen, float mesh_position_z, float camera_orthographicSize, float sourceAspectRatio)
        {
            // On the first call, the stored values are the defaults (false and zero), so entering
            // fullscreen marks both position and scale as dirty.
            if (fullScreen != _fullScreen || mesh_position_z != _mesh_position_z)
            {
                _dirtyFlags |= _FLAG_POSITION_CHANGED;
                _mesh_position_z = mesh_position_z;
            }

            if (fullScreen != _fullScreen || camera_orthographicSize != _camera_orthographicSize || sourceAspectRatio != _sourceAspectRatio)
            {
                _dirtyFlags |= _FLAG_SCALE_CHANGED;
                _camera_orthographicSize = camera_orthographicSize;
                _sourceAspectRatio = sourceAspectRatio;
            }

            // This is stored after both tests, so that a mode switch is seen by the position test
            // and the scale test alike.
            _fullScreen = fullScreen;
        }

        /// <summary>
        /// Cache the window mode of render texture transform values if has been changed.
        /// </summary>
        /// <param name="fullScreen">If render texture rendering at full screen.</param>
        /// <param name="hardwareSetting_Offset_x">x Value of offset. </param>
        /// <param name="hardwareSetting_Offset_y">y Value of offset. </param>
        /// <param name="mesh_position_z">Z value of position.</param>
        /// <param name="hardwareSetting_Scale">Scale value.</param>
        /// <param name="sourceAspectRatio">Aspect ratio of render texture</param>
        public void UpdateWindowData(bool fullScreen, float hardwareSetting_Offset_x, float hardwareSetting_Offset_y, float mesh_position_z, float hardwareSetting_Scale, float sourceAspectRatio)
        {
            // A change in the x or y offset, in z, or in the mode marks the position, and the
            // offsets and z are stored together.
            if (fullScreen != _fullScreen ||  hardwareSetting_Offset_x != _hardwareSetting_Offset_x
                || hardwareSetting_Offset_y != _hardwareSetting_Offset_y || mesh_position_z != _mesh_position_z)
            {
                _dirtyFlags |= _FLAG_POSITION_CHANGED;
                _mesh_position_z = mesh_position_z;
                _hardwareSetting_Offset_x = hardwareSetting_Offset_x;
                _hardwareSetting_Offset_y = hardwareSetting_Offset_y;
            }

            // The orthographic size is not compared here, so camera size changes do not affect the
            // window-mode scale.
            if (fullScreen != _fullScreen || hardwareSetting_Scale != _hardwareSetting_Scale || sourceAspectRatio != _sourceAspectRatio)
            {
                _dirtyFlags |= _FLAG_SCALE_CHANGED;
                _sourceAspectRatio = sourceAspectRatio;
                _hardwareSetting_Scale = hardwareSetting_Scale;
            }

            _fullScreen = fullScreen;
        }

        /// <summary>
        /// Clear cached value.
        /// </summary>
        public void ClearCache()
        {
            _dirtyFlags = 0;
        }
    }

    /// <summary>
    /// The write order must match the read order in Unity_Deserialize. Object references and the
    /// nested settings are written only when depth is at most 7, while the flag and the ratio are
    /// always written.
    /// </summary>
    public override void Unity_Serialize(int depth)
    {
        if (depth <= 7)
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteUnityEngineObject(this._mesh);
        if (depth <= 7)
            UnityEngine.Serialization.SerializedStateWriter.Instance.WriteUnityEngineObject(this._renderer);
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteBoolean(this._fullScreen);
        // This pads the stream after the one-byte boolean before the float. The reader calls Align
        // at the same point.
        UnityEngine.Serialization.SerializedStateWriter.Instance.Align();
        UnityEngine.Serialization.SerializedStateWriter.Instance.WriteSingle(this._sourceAspectRatio);
        if (depth <= 7) {
            // A null setting is replaced with a new instance before it writes itself, so the
            // stream always holds the nested block at this depth.
            if (this._hardwareSetting == null)
                this._hardwareSetting = new HardwareDisplaySettings();
            this._hardwareSetting.Unity_Serialize(depth + 1);
        }
    }

    /// <summary>
    /// Reads in the same order and under the same depth tests as Unity_Serialize. A reference that
    /// is not of the expected type becomes null through the as cast.
    /// </summary>
    public override void Unity_Deserialize(int depth)
    {
        if (depth <= 7)
            this._mesh = UnityEngine.Serialization.SerializedStateReader.Instance.ReadUnityEngineObject() as UnityEngine.Transform;
        if (depth <= 7)
            this._renderer = UnityEngine.Serialization.SerializedStateReader.Instance.ReadUnityEngineObject() as UnityEngine.Renderer;
        this._fullScreen = UnityEngine.Serialization.SerializedStateReader.Instance.ReadBoolean();
        UnityEngine.Serialization.SerializedStateReader.Instance.Align();
        this._sourceAspectRatio = UnityEngine.Serialization.SerializedStateReader.Instance.ReadSingle();
        if (depth <= 7) {
            if (this._hardwareSetting == null)
                this._hardwareSetting = new HardwareDisplaySettings();
            this._hardwareSetting.Unity_Deserialize(depth + 1);
        }
    }

    /// <summary>
    /// The mesh and renderer are remapped at any depth, but the nested settings are reached only
    /// when depth is at most 7, and only if they are not null.
    /// </summary>
    public override void Unity_RemapPPtrs(int depth)
    {
        if (!ReferenceEquals(this._mesh, null))
            this._mesh = UnityEngine.Serialization.PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(this._mesh) as UnityEngine.Transform;
        if (!ReferenceEquals(this._renderer, null))
            this._renderer = UnityEngine.Serialization.PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(this._renderer) as UnityEngine.Renderer;
        if (depth <= 7) {
            if (this._hardwareSetting != null)
                this._hardwareSetting.Unity_RemapPPtrs(depth + 1);
        }
    }

    /// <summary>
    /// This turns a handle into this component. The cast throws if the handle refers to another
    /// type.
    /// </summary>
    private static ScaleformRenderTextureSetup FromHandle(long handle)
    {
        return (ScaleformRenderTextureSetup)WinRTBridge.GCHandledObjects.GCHandleToObject(handle);
    }

    /// <summary>
    /// Each getter and setter pair converts between a field and a handle or a plain value for
    /// callers that hold the instance only as an object.
    /// </summary>
    public static long GetMeshHandle(object instance)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((ScaleformRenderTextureSetup)instance)._mesh);
    }

    public static void SetMeshHandle(object instance, long value)
    {
        ((ScaleformRenderTextureSetup)instance)._mesh = (Transform)WinRTBridge.GCHandledObjects.GCHandleToObject(value);
    }

    public static long GetRendererHandle(object instance)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(((ScaleformRenderTextureSetup)instance)._renderer);
    }

    public static void SetRendererHandle(object instance, long value)
    {
        ((ScaleformRenderTextureSetup)instance)._renderer = (Renderer)WinRTBridge.GCHandledObjects.GCHandleToObject(value);
    }

    public static bool GetFullScreenFlag(object instance)
    {
        return ((ScaleformRenderTextureSetup)instance)._fullScreen;
    }

    public static void SetFullScreenFlag(object instance, bool value)
    {
        ((ScaleformRenderTextureSetup)instance)._fullScreen = value;
    }

    public static float GetAspectRatioValue(object instance)
    {
        return ((ScaleformRenderTextureSetup)instance)._sourceAspectRatio;
    }

    public static void SetAspectRatioValue(object instance, float value)
    {
        ((ScaleformRenderTextureSetup)instance)._sourceAspectRatio = value;
    }

    /// <summary>
    /// The void invokers all return -1, because the call has no result to pass back.
    /// </summary>
    public static unsafe long InvokeAwake(long instance, long* args)
    {
        FromHandle(instance).Awake();
        return -1L;
    }

    public static unsafe long ReadFullScreenProperty(long instance, long* args)
    {
        // Passes the value through ObjectToGCHandle, so the caller receives a handle rather than
        // the raw boolean.
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(FromHandle(instance).FullScreen);
    }

    public static unsafe long ReadHardwareSettingProperty(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(FromHandle(instance).HardwareSetting);
    }

    public static unsafe long ReadRendererProperty(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(FromHandle(instance).Renderer);
    }

    public static unsafe long ReadAspectRatioProperty(long instance, long* args)
    {
        return WinRTBridge.GCHandledObjects.ObjectToGCHandle(FromHandle(instance).SourceAspectRatio);
    }

    public static unsafe long WriteFullScreenProperty(long instance, long* args)
    {
        // Reads only the first byte at args, and any non-zero byte means true.
        FromHandle(instance).FullScreen = *(sbyte*)args != 0;
        return -1L;
    }

    public static unsafe long WriteHardwareSettingProperty(long instance, long* args)
    {
        // Here the argument is itself a handle, which is turned back into the settings object.
        HardwareDisplaySettings setting = (HardwareDisplaySettings)WinRTBridge.GCHandledObjects.GCHandleToObject(*args);
        FromHandle(instance).HardwareSetting = setting;
        return -1L;
    }

    public static unsafe long WriteAspectRatioProperty(long instance, long* args)
    {
        // The float is read from the first four bytes at args.
        FromHandle(instance).SourceAspectRatio = *(float*)args;
        return -1L;
    }

    public static unsafe long InvokeUnityDeserialize(long instance, long* args)
    {
        // The first int at args is used as the serialization depth, which drives the depth limit
        // of 7.
        FromHandle(instance).Unity_Deserialize(*(int*)args);
        return -1L;
    }

    public static unsafe long InvokeUnityRemapPPtrs(long instance, long* args)
    {
        FromHandle(instance).Unity_RemapPPtrs(*(int*)args);
        return -1L;
    }

    public static unsafe long InvokeUnitySerialize(long instance, long* args)
    {
        FromHandle(instance).Unity_Serialize(*(int*)args);
        return -1L;
    }

    public static unsafe long InvokeUpdate(long instance, long* args)
    {
        FromHandle(instance).Update();
        return -1L;
    }
}

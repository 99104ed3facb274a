/*
 * Lets the user place and size the hardware display picture by dragging and pinching, using mouse
 * buttons in the editor, and writes the result into the render texture setup's hardware setting.
 * Init sets the minimum scale ratio from the screen DPI. ResetSetup picks a device preset or a
 * clamped default, and SaveSetup and LoadSetup copy the setting to and from app settings. Every
 * edit made in Update goes through ChangeRatio or ChangePosition, and both of these call
 * Reposition to keep the picture inside the camera view.
 */
using System;
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;

public class DisplaySetupManager : MonoBehaviour
{
	private enum EditMode
	{
		Nothing,
		Move,
		Scale
	}

	private const float DEFAULT_MINIMUM_RATIO = 0.5f;

	private const float MINIMUM_HEIGHT_INCHES = 1.5f;

	[DebugMenuInspect("dOff.x", "dOff.x")]
	public float _dOff_x;

	[DebugMenuInspect("dOff.y", "dOff.y")]
	public float _dOff_y;

	[DebugMenuInspect("dScale", "dScale")]
	private float _dScale;

	[DebugMenuInspect("dOri", "dOri")]
	private string _dOri = string.Empty;

	[DebugMenuInspect("dName", "dName")]
	private string _dName = string.Empty;

	[SerializeField]
	protected ScaleformRenderTextureSetup _renderTextureSetup;

	[SerializeField]
	protected float _moveSensitivity = 1f;

	[SerializeField]
	protected HardwareDisplaySettings _defaultSetting;

	[SerializeField]
	protected HardwareDisplayPresets _presets;

	[SerializeField]
	protected float _minimumRatio;

	/// <summary>
	/// This is the gesture in progress. A change of mode re-seeds the stored positions, so the
	/// first frame of a new gesture gives a zero delta.
	/// </summary>
	private EditMode _currentEditMode;

	/// <summary>
	/// These are the input positions from the previous frame: index 0 for the mouse or the single
	/// touch, and both entries for the two pinch touches.
	/// </summary>
	private Vector2[] _storedInputPosition = new Vector2[2];

	private int[] _storedTouchesId = new int[2];

	private Camera _camera;

	private ObjectPage _debugPage;

	public event Action OnScaleChanged = delegate
	{
	};

	public DisplaySetupManager() { }

	protected internal DisplaySetupManager(UIntPtr dummy) : base(dummy) { }

	private void Awake()
	{
		_camera = Camera.main;
	}

	public void Init()
	{
		_renderTextureSetup.FullScreen = false;
		// When DPI is reported as zero, the fixed default ratio is used instead.
		if (Screen.dpi != 0f)
		{
			float screenHeightInches = Screen.height / Screen.dpi;
			// This is the smallest scale fraction that keeps the picture at least 1.5 inches tall,
			// capped at 1. For example, 1000 px at 400 dpi is 2.5 inches, which gives 0.6.
			_minimumRatio = Math.Min(MINIMUM_HEIGHT_INCHES / screenHeightInches, 1f);
		}
		else
		{
			_minimumRatio = DEFAULT_MINIMUM_RATIO;
		}
	}

	public void SaveSetup()
	{
		AppSettings.HardwareDisplaySettings = _renderTextureSetup.HardwareSetting;
		AppSettings.Save();
	}

	public void LoadSetup()
	{
		_renderTextureSetup.HardwareSetting = AppSettings.HardwareDisplaySettings;
	}

	public void ResetSetup()
	{
		Debug.Log(SystemInfo.deviceModel.GetDevicePreset());
		HardwareDisplaySettings settingsForDevice = _presets.GetSettingsForDevice(SystemInfo.deviceModel.GetDevicePreset());
		// When there is no preset for this device, the default is copied and its scale is clamped
		// between the minimum ratio and the full camera height, the same way ChangeRatio does.
		if (settingsForDevice == null)
		{
			settingsForDevice = new HardwareDisplaySettings(_defaultSetting);
			float cameraHeight = Camera.main.orthographicSize * 2f;
			settingsForDevice.Scale = Mathf.Min(settingsForDevice.Scale, cameraHeight);
			settingsForDevice.Scale = Mathf.Max(settingsForDevice.Scale, _minimumRatio * cameraHeight);
		}
		_renderTextureSetup.HardwareSetting = settingsForDevice;
	}

	public void Update()
	{
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			// OnScaleChanged fires on the first frame in which neither scaling button is held
			// while the mode is still Scale.
			if (_currentEditMode == EditMode.Scale && !Input.GetMouseButton(1) && !Input.GetMouseButton(2))
			{
				this.OnScaleChanged();
			}
			if (Input.GetMouseButton(1))
			{
				_currentEditMode = EditMode.Scale;
				// Holding the button scales the picture by 1% per frame, so the rate depends on
				// the frame rate.
				ChangeRatio(1.01f);
			}
			else if (Input.GetMouseButton(2))
			{
				_currentEditMode = EditMode.Scale;
				ChangeRatio(0.99f);
			}
			else if (Input.GetMouseButton(0))
			{
				if (_currentEditMode != EditMode.Move)
				{
					_storedInputPosition[0] = Input.mousePosition;
					_currentEditMode = EditMode.Move;
				}
				Vector2 pixelDelta = (Vector2)Input.mousePosition - _storedInputPosition[0];
				// Pixels become world units because the view spans twice the orthographic size
				// over the screen height; for example, size 5 on 1000 px gives 0.01 per pixel.
				Vector2 worldDelta = pixelDelta * (_camera.orthographicSize * 2f / Screen.height);
				ChangePosition(worldDelta * _moveSensitivity);
				_storedInputPosition[0] = Input.mousePosition;
			}
			else
			{
				_currentEditMode = EditMode.Nothing;
			}
		}
		else
		{
			if (_currentEditMode == EditMode.Scale && Input.touchCount != 2)
			{
				this.OnScaleChanged();
			}
			switch (Input.touchCount)
			{
			case 1:
			{
				// Frames where the touch begins or ends only reset state, so movement is applied
				// from the next frame.
				if (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Ended)
				{
					_storedTouchesId[0] = Input.touches[0].fingerId;
					_currentEditMode = EditMode.Nothing;
					break;
				}
				Vector2 position = Input.touches[0].position;
				if (_currentEditMode != EditMode.Move)
				{
					_storedInputPosition[0] = position;
					_currentEditMode = EditMode.Move;
				}
				Vector2 pixelDelta = position - _storedInputPosition[0];
				Vector2 worldDelta = pixelDelta * (_camera.orthographicSize * 2f / Screen.height);
				ChangePosition(worldDelta * _moveSensitivity);
				_storedInputPosition[0] = position;
				break;
			}
			case 2:
			{
				Vector3 firstTouch = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0f);
				Vector3 secondTouch = new Vector3(Input.touches[1].position.x, Input.touches[1].position.y, 0f);
				if (_currentEditMode != EditMode.Scale)
				{
					_storedInputPosition[0] = firstTouch;
					_storedInputPosition[1] = secondTouch;
					_currentEditMode = EditMode.Scale;
				}
				// Scale follows the ratio of finger spacing between frames; for example, spacing
				// that grows from 200 to 220 px scales the picture by 1.1.
				float storedDistance = (_storedInputPosition[0] - _storedInputPosition[1]).magnitude;
				float currentDistance = (firstTouch - secondTouch).magnitude;
				ChangeRatio(currentDistance / storedDistance);
				_storedInputPosition[0] = firstTouch;
				_storedInputPosition[1] = secondTouch;
				break;
			}
			default:
				_currentEditMode = EditMode.Nothing;
				break;
			}
		}
	}

	private void ChangeRatio(float ratioModifier)
	{
		// Scale is the picture's height in world units, kept between the minimum ratio times the
		// camera height and the full camera height.
		_renderTextureSetup.HardwareSetting.Scale *= ratioModifier;
		float cameraHeight = Camera.main.orthographicSize * 2f;
		_renderTextureSetup.HardwareSetting.Scale = Mathf.Min(_renderTextureSetup.HardwareSetting.Scale, cameraHeight);
		_renderTextureSetup.HardwareSetting.Scale = Mathf.Max(_renderTextureSetup.HardwareSetting.Scale, _minimumRatio * cameraHeight);
		Reposition();
	}

	private void ChangePosition(Vector2 offsetModifier)
	{
		_renderTextureSetup.HardwareSetting.Offset += offsetModifier;
		Reposition();
	}

	private void Reposition()
	{
		// The picture's corners come from its centre offset: the half-height is Scale/2, and the
		// half-width is that value times the source aspect ratio.
		Vector2 pictureTopLeft = new Vector2(0f - _renderTextureSetup.HardwareSetting.Scale / 2f * _renderTextureSetup.SourceAspectRatio + _renderTextureSetup.HardwareSetting.Offset.x, _renderTextureSetup.HardwareSetting.Scale / 2f + _renderTextureSetup.HardwareSetting.Offset.y);
		Vector2 pictureBottomRight = new Vector2(_renderTextureSetup.HardwareSetting.Scale / 2f * _renderTextureSetup.SourceAspectRatio + _renderTextureSetup.HardwareSetting.Offset.x, 0f - _renderTextureSetup.HardwareSetting.Scale / 2f + _renderTextureSetup.HardwareSetting.Offset.y);
		float screenAspect = (float)Screen.width / Screen.height;
		Vector2 viewTopLeft = new Vector2(0f - Camera.main.orthographicSize * screenAspect, Camera.main.orthographicSize);
		Vector2 viewBottomRight = new Vector2(Camera.main.orthographicSize * screenAspect, 0f - Camera.main.orthographicSize);
		Vector2 topLeftCorrection = default(Vector2);
		// Each correction is zero unless that edge lies outside the view, in which case it shifts
		// the offset to bring the edge back to the view edge.
		topLeftCorrection.x = ((!(pictureTopLeft.x < viewTopLeft.x)) ? 0f : (viewTopLeft.x - pictureTopLeft.x));
		topLeftCorrection.y = ((!(pictureTopLeft.y > viewTopLeft.y)) ? 0f : (viewTopLeft.y - pictureTopLeft.y));
		Vector2 bottomRightCorrection = default(Vector2);
		bottomRightCorrection.x = ((!(pictureBottomRight.x > viewBottomRight.x)) ? 0f : (viewBottomRight.x - pictureBottomRight.x));
		bottomRightCorrection.y = ((!(pictureBottomRight.y < viewBottomRight.y)) ? 0f : (viewBottomRight.y - pictureBottomRight.y));
		_renderTextureSetup.HardwareSetting.Offset += topLeftCorrection;
		_renderTextureSetup.HardwareSetting.Offset += bottomRightCorrection;
	}
}

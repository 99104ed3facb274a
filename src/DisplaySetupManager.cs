using System;
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;

/// <summary>
/// Lets the user move and scale the hardware picture and keeps it within the camera's view.
/// </summary>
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

	private EditMode _currentEditMode;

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
		// Minimum ratio makes the picture at least 1.5 inches tall: a 1280 px screen at 320 dpi is
		// 4 inches, giving 0.375. It is capped at 1, and a dpi of zero falls back to 0.5.
		if (Screen.dpi != 0f)
		{
			float num = (float)Screen.height / Screen.dpi;
			float value = 1.5f / num;
			_minimumRatio = Math.Min(value, 1f);
		}
		else
		{
			_minimumRatio = 0.5f;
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
		if (settingsForDevice == null)
		{
			settingsForDevice = new HardwareDisplaySettings(_defaultSetting);
			// Clamps a default scale between the minimum ratio and the full camera height, as
			// ChangeRatio does; presets are used unclamped.
			float num = Camera.main.orthographicSize * 2f;
			settingsForDevice.Scale = Mathf.Min(settingsForDevice.Scale, num);
			settingsForDevice.Scale = Mathf.Max(settingsForDevice.Scale, _minimumRatio * num);
		}
		_renderTextureSetup.HardwareSetting = settingsForDevice;
	}

	public void Update()
	{
		// In the editor, right and middle mouse buttons scale by 1% per frame and the left button
		// drags; devices use touch.
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			// Reports the scale change once, on the first frame after scaling input stops.
			if (_currentEditMode == EditMode.Scale && !Input.GetMouseButton(1) && !Input.GetMouseButton(2))
			{
				this.OnScaleChanged();
			}
			if (Input.GetMouseButton(1))
			{
				_currentEditMode = EditMode.Scale;
				ChangeRatio(1.01f);
			}
			else if (Input.GetMouseButton(2))
			{
				_currentEditMode = EditMode.Scale;
				ChangeRatio(0.99f);
			}
			else if (Input.GetMouseButton(0))
			{
				// The first frame of a drag only records the start point, so the picture does not
				// jump.
				if (_currentEditMode != EditMode.Move)
				{
					_storedInputPosition[0] = Input.mousePosition;
					_currentEditMode = EditMode.Move;
				}
				Vector2 vector = (Vector2)Input.mousePosition - _storedInputPosition[0];
				// Converts pixel motion to world units: with orthographicSize 5 on a 1000 px high
				// screen, 100 px moves 1 unit.
				Vector2 vector2 = vector * (_camera.orthographicSize * 2f / (float)Screen.height);
				ChangePosition(vector2 * _moveSensitivity);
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
				// Began and Ended frames reset the mode so the next frame re-anchors rather than
				// jumping from a stale position.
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
				Vector2 vector3 = position - _storedInputPosition[0];
				Vector2 vector4 = vector3 * (_camera.orthographicSize * 2f / (float)Screen.height);
				ChangePosition(vector4 * _moveSensitivity);
				_storedInputPosition[0] = position;
				break;
			}
			case 2:
			{
				Vector3 vector5 = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0f);
				Vector3 vector6 = new Vector3(Input.touches[1].position.x, Input.touches[1].position.y, 0f);
				// When a pinch starts the stored points equal the current ones, so the first ratio
				// is 1.
				if (_currentEditMode != EditMode.Scale)
				{
					_storedInputPosition[0] = vector5;
					_storedInputPosition[1] = vector6;
					_currentEditMode = EditMode.Scale;
				}
				float magnitude = (_storedInputPosition[0] - _storedInputPosition[1]).magnitude;
				float magnitude2 = (vector5 - vector6).magnitude;
				// Ratio of finger spacing to the previous frame's; fingers moving from 200 to 220
				// px apart scale by 1.1. Two touches at the same stored point make this divide by
				// zero.
				float num = magnitude2 / magnitude;
				ChangeRatio(num);
				_storedInputPosition[0] = vector5;
				_storedInputPosition[1] = vector6;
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
		// Scale is kept between the minimum ratio and the full camera height (twice the
		// orthographic size).
		_renderTextureSetup.HardwareSetting.Scale *= ratioModifier;
		float num = Camera.main.orthographicSize * 2f;
		_renderTextureSetup.HardwareSetting.Scale = Mathf.Min(_renderTextureSetup.HardwareSetting.Scale, num);
		_renderTextureSetup.HardwareSetting.Scale = Mathf.Max(_renderTextureSetup.HardwareSetting.Scale, _minimumRatio * num);
		Reposition();
	}

	private void ChangePosition(Vector2 offsetModifier)
	{
		_renderTextureSetup.HardwareSetting.Offset += offsetModifier;
		Reposition();
	}

	/// <summary>
	/// Shifts the offset so the picture's top-left and bottom-right corners stay inside the camera
	/// view. Its width is scale times the source aspect ratio; a picture larger than the view on
	/// one axis ends with its right or bottom edge aligned.
	/// </summary>
	private void Reposition()
	{
		Vector2 vector = new Vector2(0f - _renderTextureSetup.HardwareSetting.Scale / 2f * _renderTextureSetup.SourceAspectRatio + _renderTextureSetup.HardwareSetting.Offset.x, _renderTextureSetup.HardwareSetting.Scale / 2f + _renderTextureSetup.HardwareSetting.Offset.y);
		Vector2 vector2 = new Vector2(_renderTextureSetup.HardwareSetting.Scale / 2f * _renderTextureSetup.SourceAspectRatio + _renderTextureSetup.HardwareSetting.Offset.x, 0f - _renderTextureSetup.HardwareSetting.Scale / 2f + _renderTextureSetup.HardwareSetting.Offset.y);
		float a = (float)Screen.width / (float)Screen.height;
		Vector2 vector3 = new Vector2(0f - Camera.main.orthographicSize * a, Camera.main.orthographicSize);
		Vector2 vector4 = new Vector2(Camera.main.orthographicSize * a, 0f - Camera.main.orthographicSize);
		Vector2 vector5 = default(Vector2);
		vector5.x = ((!(vector.x < vector3.x)) ? 0f : (vector3.x - vector.x));
		vector5.y = ((!(vector.y > vector3.y)) ? 0f : (vector3.y - vector.y));
		Vector2 vector6 = default(Vector2);
		vector6.x = ((!(vector2.x > vector4.x)) ? 0f : (vector4.x - vector2.x));
		vector6.y = ((!(vector2.y < vector4.y)) ? 0f : (vector4.y - vector2.y));
		_renderTextureSetup.HardwareSetting.Offset += vector5;
		_renderTextureSetup.HardwareSetting.Offset += vector6;
	}
}

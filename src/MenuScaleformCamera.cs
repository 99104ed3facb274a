/*
 * Scaleform camera that, on Awake, sets a 60 fps target, passes an empty key and a texture count
 * of 5000 to Scaleform, and only then runs the base Awake. It serializes the render time as an
 * int, then the Initialized flag, then an alignment, and then the nested initialization
 * parameters.
 */
using UnityEngine;
using Scaleform;
using UnityEngine.Serialization;

public class MenuScaleformCamera : SFCamera, IUnitySerializable
{
	public MenuScaleformCamera() { }

	protected internal MenuScaleformCamera(System.UIntPtr dummy) : base(dummy) { }

	private void Awake()
	{
		Application.targetFrameRate = 60;
		SFCamera.sf_setKey.Invoke(string.Empty);
		SFCamera.sf_setTextureCount.Invoke(5000);
		base.Awake();
	}

	public override void Unity_Serialize(int depth)
	{
		SerializedStateWriter.Instance.WriteInt32((int)WhenToRender);
		SerializedStateWriter.Instance.WriteBoolean(Initialized);
		SerializedStateWriter.Instance.Align();

		// The flat fields are always written, but the nested parameters are skipped beyond depth
		// 7; a null parameter object is replaced first, so writer and reader always handle the
		// same layout.
		if (depth > 7)
			return;
		if (ScaleformInitializationParameters == null)
			ScaleformInitializationParameters = new SFInitializationParameters();
		ScaleformInitializationParameters.Unity_Serialize(depth + 1);
	}

	public override void Unity_Deserialize(int depth)
	{
		WhenToRender = (SFCamera.RenderTime)SerializedStateReader.Instance.ReadInt32();
		Initialized = SerializedStateReader.Instance.ReadBoolean();
		SerializedStateReader.Instance.Align();

		if (depth > 7)
			return;
		if (ScaleformInitializationParameters == null)
			ScaleformInitializationParameters = new SFInitializationParameters();
		ScaleformInitializationParameters.Unity_Deserialize(depth + 1);
	}

	public override void Unity_RemapPPtrs(int depth)
	{
		if (depth > 7)
			return;
		if (ScaleformInitializationParameters != null)
			ScaleformInitializationParameters.Unity_RemapPPtrs(depth + 1);
	}
}

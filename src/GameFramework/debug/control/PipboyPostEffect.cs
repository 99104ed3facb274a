using System;
using UnityEngine;
using UnityEngine.Serialization;

public class PipboyPostEffect : MonoBehaviour, IUnitySerializable
{
    // Constants for large and small CRT burst
    const float LARGE_BURST_INTENSITY = 1.0f;
    const float LARGE_BURST_FADE_RATE = 4.0f;
    const float SMALL_BURST_INTENSITY = 0.25f;
    const float SMALL_BURST_FADE_RATE = 2.0f;

    // Constants for screen shudder
    const float SHUDDER_INTENSITY = 0.2f;
    const float SHUDDER_DURATION = 16.0f;

    // Constants for vertical hold loss
    const float VERTICAL_HOLD_RATE = 8.0f;
    const float VERTICAL_HOLD_COUNT = 3.0f;

    // Initial state
    float fBrightness = 1.0f;
    float fVScanState = -1.0f;
    float fBurstState;
    float fBurstFadeRate;
    Vector2 UVOffset = Vector2.zero;
    float fVHoldState;
    float fShudderScale;
    float fShudderLength;

    // Settings
    public Shader AndroidShader;
    public Shader DefaultShader;
    public Shader WP8Shader;
    float fVScanRate = 2.0f;
    float fPulseIntensity = 0.5f;
    float fPulseRate = 0.5f;
    float fFlickerMinDelay = 5.0f;
    float fFlickerMaxDelay = 15.0f;
    float fFlickerMinDuration = 0.1f;
    float fFlickerMaxDuration = 0.6f;
    float fFlickerFrequency = 22.0f;
    float fFlickerBrightness = -0.1f;
    float fVScanDelayMin = 1.0f;
    float fVScanDelayMax = 5.0f;
    float fScanlineFrequency = 100.0f;
    float fVHoldRate;
    bool bDoScanlines = true;

    // Control variables
    float fBurstAmount;
    float fFlickerAmount;
    float fTime;
    float fShudderState = -1.0f;
    float fVScanDelay = 1.0f;
    float fFlickerDelay = 5.0f;
    bool bFlickering;
    private Material _materialToModify;


    void Awake()
    {
        _materialToModify = renderer.material; 
		// Some consistent defaults for TV-like settings.
		SetPulseParameters( 0.5f, 0.5f );
		SetFlickerParameters( 22.0f, -0.1f );
		SetFlickerDelay( 15.0f, 25.0f );
		SetFlickerDuration( 0.1f, 0.6f );
		SetVScanDelay( 3.0f, 10.0f );
		SetVScanRate( 0.5f );
		fScanlineFrequency = 200.0f;

    }

    void OnEnable()
    {
        _materialToModify.shader = WP8Shader;
    }

    void OnDisable()
    {
        _materialToModify.shader = null; ;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        // Advance timers
        fTime += dt;

        // Screen burst
        if ( fBurstState > 0.0f )
        {
            fBurstState -= dt * fBurstFadeRate;
        }
        if ( fBurstState < 0.0f )
        {
            fBurstState = 0.0f;
        }

        // Vertical Scan
        if ( fVScanDelay <= 0.0f )
        {
            fVScanDelay = UnityEngine.Random.Range( fVScanDelayMin, fVScanDelayMax );
            fVScanState = -0.9f;
        }
        if ( fVScanState >= -0.9f )
        {
            fVScanState = fVScanState + fVScanRate * dt;
            if ( fVScanState > 1.5f )
            {
                fVScanState = -1.0f;
            }
        }
        else
        {
            fVScanDelay -= dt;
        }

        // Flicker
        fFlickerDelay -= dt;
        if ( fFlickerDelay <= 0.0f )
        {
            bFlickering = !bFlickering;
            if ( bFlickering )
            {
                fFlickerDelay = UnityEngine.Random.Range( fFlickerMinDuration, fFlickerMaxDuration );
            }
            else
            {
                fFlickerDelay = UnityEngine.Random.Range( fFlickerMinDelay, fFlickerMaxDelay );
            }
            if ( !bFlickering )
            {
                if ( UnityEngine.Random.Range( 0.0f, 1.0f ) < 0.15f )
                {
                    TriggerBurst( SMALL_BURST_INTENSITY, SMALL_BURST_FADE_RATE );
                }
            }
        }

        // Shudder
        if ( fShudderState >= 0.0f )
        {
            fShudderState += dt * 64.0f;
        }
        if ( fShudderState >= fShudderLength )
        {
            fShudderState = -1.0f;
        }

        // Vertical hold
        if ( fVHoldState > 0.0f )
        {
            fVHoldState -= dt * fVHoldRate;
            if ( fVHoldState <= 0.0f )
            {
                TriggerShudder( SHUDDER_INTENSITY, SHUDDER_DURATION );
                fVHoldState = 0.0f;
            }
        }

        // Calculate current effect uniforms
        fBurstAmount = fBurstState * 4.0f;

        float fUVYOffset = 0.0f;
        fUVYOffset += fmod( fVHoldState, 1.0f );
        if ( fShudderState >= 0.0f )
        {
			fUVYOffset += fShudderState >= 0.0f? -(Mathf.Sin(fShudderState) * (fShudderLength - fShudderState) / fShudderLength ) * fShudderScale:0;
        }
        UVOffset = new Vector2( 0, fUVYOffset );

        // Brightness
        float fBrightnessMod = Mathf.PerlinNoise( fTime * fPulseRate, 0.0f );
        fBrightness = 1.0f + fBrightnessMod * fPulseIntensity;
        if ( bFlickering )
        {
            float fFlicker = Mathf.PerlinNoise( fTime * fFlickerFrequency, 0.0f );
            fFlicker += fFlickerBrightness;
            fBrightness += fFlicker;
        }

        // Configure shader uniforms
        _materialToModify.SetFloat( "_BurstAmount", QBurstAmount() );
        _materialToModify.SetFloat( "_VScanAmount", QVerticalScanPosition() );
        _materialToModify.SetFloat( "_VHoldAmount", QUVOffset().y );
        _materialToModify.SetFloat( "_Brightness", QBrightness() );
        _materialToModify.SetFloat( "_Flicker", fFlickerAmount );
        _materialToModify.SetFloat( "_ScanlineFrequency", QScanlinesEnabled() ? fScanlineFrequency : 0.0f );

        Texture eMainTex = _materialToModify.GetTexture( "_MainTex" );
        if ( eMainTex != null )
        {
            _materialToModify.SetVector( "_TexelSize", new Vector4( 1.0f / eMainTex.width, 1.0f / eMainTex.height, 0.0f, 0.0f ) );
        }
    }

    float fmod( float a, float b )
    {
        return a - b * Mathf.Floor( a / b );
    }

    public void TriggerBurst( float afIntensity, float afFadeRate )
    {
        fBurstState = afIntensity;
        fBurstFadeRate = afFadeRate;
    }

    public void TriggerShudder( float afIntensity, float afLength )
    {
        fShudderState = 0.0f;
        fShudderScale = afIntensity;
        fShudderLength = afLength;
    }

    public void TriggerVerticalHold( float afRate, float afCount )
    {
        fVHoldState = afCount;
        fVHoldRate = afRate;
    }

    public void TriggerVerticalScan()
    {
        fVScanDelay = 0.0f;
    }

    public void TriggerFlicker()
    {
        fFlickerDelay = 0.0f;
    }

    public void TriggerLargeBurst()
    {
        TriggerBurst( LARGE_BURST_INTENSITY, LARGE_BURST_FADE_RATE );
    }

    public void TriggerSmallBurst()
    {
        TriggerBurst( SMALL_BURST_INTENSITY, SMALL_BURST_FADE_RATE );
    }

    public void TriggerShudder()
    {
        TriggerShudder( SHUDDER_INTENSITY, SHUDDER_DURATION );
    }

    public void TriggerVHold()
    {
        TriggerVerticalHold( VERTICAL_HOLD_RATE, VERTICAL_HOLD_COUNT );
    }

    public void SetColor( Color color )
    {
        _materialToModify.SetColor( "_Color", color );
    }

    Vector2 QUVOffset()
    {
        return UVOffset;
    }

    float QBurstAmount()
    {
        return fBurstAmount;
    }

    float QBrightness()
    {
        return fBrightness;
    }

    float QVerticalScanPosition()
    {
        return fVScanState;
    }

    bool QScanlinesEnabled()
    {
        return bDoScanlines;
    }

    // Runtime modification controls
    void SetVScanRate( float afRate )
    {
        fVScanRate = afRate;
    }

    void SetPulseParameters( float afIntensity, float afRate )
    {
        fPulseIntensity = afIntensity;
        fPulseRate = afRate;
    }

    void SetFlickerParameters( float afFrequency, float afBrightness )
    {
        fFlickerFrequency = afFrequency;
        fFlickerBrightness = afBrightness;
    }

    void SetFlickerDelay( float afMinDelay, float afMaxDelay )
    {
        fFlickerMinDelay = afMinDelay;
        fFlickerMaxDelay = afMaxDelay;
    }

    void SetFlickerDuration( float afMinDuration, float afMaxDuration )
    {
        fFlickerMinDuration = afMinDuration;
        fFlickerMaxDuration = afMaxDuration;
    }

    void SetVScanDelay( float afMinDelay, float afMaxDelay )
    {
        fVScanDelayMin = afMinDelay;
        fVScanDelayMax = afMaxDelay;
    }

    void SetScanlinesEnabled( bool abEnable )
    {
        bDoScanlines = abEnable;
    }
    public override void Unity_Serialize(int depth)
    {
        if (depth <= 7)
            SerializedStateWriter.Instance.WriteUnityEngineObject(AndroidShader);
        if (depth <= 7)
            SerializedStateWriter.Instance.WriteUnityEngineObject(DefaultShader);
        if (depth <= 7)
            SerializedStateWriter.Instance.WriteUnityEngineObject(WP8Shader);
    }
    
    public override void Unity_Deserialize(int depth)
    {
        if (depth <= 7)
            AndroidShader = SerializedStateReader.Instance.ReadUnityEngineObject() as Shader;
        if (depth <= 7)
            DefaultShader = SerializedStateReader.Instance.ReadUnityEngineObject() as Shader;
        if (depth <= 7)
            WP8Shader = SerializedStateReader.Instance.ReadUnityEngineObject() as Shader;
    }
    
    public override void Unity_RemapPPtrs(int depth)
    {
        if ((object)this.AndroidShader != null)
            AndroidShader = PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(this.AndroidShader) as Shader;
        if ((object)this.DefaultShader != null)
            DefaultShader = PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(this.DefaultShader) as Shader;
        if ((object)this.WP8Shader != null)
            WP8Shader = PPtrRemapper.Instance.GetNewInstanceToReplaceOldInstance(this.WP8Shader) as Shader;
    }
}

#if UNITY_WP8
namespace GameFramework.debug.control
{
    using GameFramework.reflection;
    using GameFramework.UI;
    using System;
    using System.Reflection;
    using UnityEngine;

    public class MemberValueCtrl : HLayout
    {
        Button _collapseButton;
        Label _nameLabel;
        MemberValueInfo _memberValueInfo;
        IValueCtrl _control;

        public MemberValueCtrl(MemberValueInfo memberValueInfo, string displayName = "")
            : base(0, 0)
        {
            _memberValueInfo = memberValueInfo;
            _nameLabel = new Label(string.IsNullOrEmpty(displayName) ? memberValueInfo.Name : displayName);
            _control = CreateControl();
            Add(_nameLabel);
            if (!IsScalar)
            {
                // An object value starts collapsed, so an object that refers to itself is not
                // inspected without end.
                BaseControl objectCtrl = (BaseControl)_control;
                objectCtrl.Visible = false;
                _collapseButton = new Button(0, 0, 0, 0, "+", b =>
                {
                    objectCtrl.Visible = !objectCtrl.Visible;
                    b.Text = objectCtrl.Visible ? "-" : "+";
                });
                Add(_collapseButton);
            }
            Add((BaseControl)_control);
        }

        public void Update(object instance)
        {
            if (IsScalar || ((BaseControl)_control).Visible)
            {
                _control.Value = _memberValueInfo.GetValue(instance);
            }
        }

        IValueCtrl CreateControl()
        {
            IValueCtrl ctrl = null;
            if (IsScalar)
            {
                ctrl = new ScalarCtrl();
            }
            else
            {
                ctrl = new ObjectCtrl();
            }
            return ctrl;
        }

        bool IsScalar
        {
            get
            {
                System.Type type = _memberValueInfo.MemberValueType;
                return type.IsValueType || type == typeof(string);
            }
        }
    }

    public class MethodInvokerCtrl : Button
    {
        MethodInfo _methodInfo;

        public MethodInvokerCtrl(MethodInfo methodInfo, string displayName)
            : base(0, 0, 0, 0, string.IsNullOrEmpty(displayName) ? methodInfo.Name : displayName)
        {
            _methodInfo = methodInfo;
        }

        public void Invoke(System.Object obj)
        {
            _methodInfo.Invoke(obj, null);
        }
    }

    public class ObjectCtrl : VLayout, IValueCtrl
    {
        private object __obj;

        public ObjectCtrl()
            : base(0, 0)
        {
        }

        public ObjectCtrl(object obj)
            : this()
        {
            this.Value = obj;
        }

        public override void Dispose()
        {
            Value = null;

            base.Dispose();
        }

        public object Value
        {
            get { return __obj; }
            set
            {
                // The controls are made again only for another object.
                if (__obj != value)
                {
                    RemoveAll();
                    __obj = value;
                    CreateControls();
                }
            }
        }

        protected override void DoRender()
        {
            UpdateValues();
            base.DoRender();
        }

        private void CreateControls()
        {
            if (__obj == null)
            {
                return;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            System.Type type = __obj.GetType();
            foreach (FieldInfo field in type.GetFields(flags))
            {
                DebugMenuInspectAttribute inspect = Attribute.GetCustomAttribute(field, typeof(DebugMenuInspectAttribute)) as DebugMenuInspectAttribute;
                if (inspect != null)
                {
                    Add(new MemberValueInfo(field), inspect.DisplayName);
                }
            }
            foreach (PropertyInfo property in type.GetProperties(flags))
            {
                DebugMenuInspectAttribute inspect = Attribute.GetCustomAttribute(property, typeof(DebugMenuInspectAttribute)) as DebugMenuInspectAttribute;
                if (inspect != null)
                {
                    Add(new MemberValueInfo(property), inspect.DisplayName);
                }
            }
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                DebugMenuInvokeAttribute invoke = Attribute.GetCustomAttribute(method, typeof(DebugMenuInvokeAttribute)) as DebugMenuInvokeAttribute;
                if (invoke != null)
                {
                    MethodInvokerCtrl invoker = new MethodInvokerCtrl(method, invoke.DisplayName);
                    invoker.OnClickEvent += OnInvoke;
                    base.Add(invoker);
                }
            }
        }

        private void Add(MemberValueInfo memberValue, string displayName)
        {
            base.Add(new MemberValueCtrl(memberValue, displayName));
        }

        void UpdateValues()
        {
            foreach (BaseControl c in Controls)
            {
                MemberValueCtrl member = c as MemberValueCtrl;
                if (member != null)
                {
                    member.Update(__obj);
                }
            }
        }

        void OnInvoke(Button b)
        {
            ((MethodInvokerCtrl)b).Invoke(__obj);
        }
    }

    public class ObjectPage : Page
    {
        ObjectCtrl control;

        public ObjectPage(string title, object obj)
            : base(title)
        {
            control = new ObjectCtrl(obj);
            list.Add(control);
        }

        public ObjectPage(string title)
            : this(title, null)
        {
        }

        public object Object
        {
            get { return control.Value; }
            set
            {
                control.Value = value;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
#endif

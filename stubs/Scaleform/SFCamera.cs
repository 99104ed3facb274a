// Stand-in for the Scaleform managed API (Scaleform.SFCamera, SFInitializationParameters, SFRTT),
// not the real library. The camera owns the SFManager and updates its movies each frame.
using System;
using UnityEngine;

namespace Scaleform
{
    public class SFCamera : MonoBehaviour
    {
        public enum RenderTime
        {
            EndOfFrame
        }

        public static Action<string> sf_setKey;
        public static Action<int> sf_setTextureCount;
        public static Action sf_uninit;

        public static void SetSF_SetKey(Action<string> f) => sf_setKey = f;
        public static void SetSF_SetTextureCount(Action<int> f) => sf_setTextureCount = f;
        public static void SetSF_Uninit(Action f) => sf_uninit = f;

        public RenderTime WhenToRender;

        public bool Initialized;

        public SFInitializationParameters ScaleformInitializationParameters;

        private SFManager _manager;

        public SFCamera()
        {
        }

        public SFCamera(UIntPtr dummy) : base(dummy)
        {
        }

        public void Awake()
        {
            _manager = new SFManager();
            Initialized = true;
        }

        /// <summary>
        /// Movies are updated once the host has registered the renderer's delegates.
        /// </summary>
        public void Update()
        {
            if (SFManager.SFDelegatesInitialized)
            {
                _manager.Update();
            }
        }

        public SFManager GetSFManager() => _manager;

        /// <summary>
        /// The camera renders into the whole screen.
        /// </summary>
        public static void GetViewport(ref int x, ref int y, ref int width, ref int height)
        {
            x = 0;
            y = 0;
            width = Screen.width;
            height = Screen.height;
        }
    }

    /// <summary>
    /// The stand-in needs no initialization settings, so there is nothing to serialize.
    /// </summary>
    public class SFInitializationParameters
    {
        public void Unity_Serialize(int depth)
        {
        }

        public void Unity_Deserialize(int depth)
        {
        }

        public void Unity_RemapPPtrs(int depth)
        {
        }
    }

    public static class SFRTT
    {
        public static Func<bool> sf_wasDeviceReset;
        public static Action sf_clearDeviceReset;

        public static void SetSF_WasDeviceReset(Func<bool> f) => sf_wasDeviceReset = f;
        public static void SetSF_ClearDeviceReset(Action f) => sf_clearDeviceReset = f;
    }
}

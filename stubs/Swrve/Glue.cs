// Stand-in for the Swrve analytics SDK (not rebuilt): the types that the engine glue names, each
// with only the constructor or member that the glue calls.
using System;

namespace Swrve
{
    public class SwrveConfig
    {
        /// <summary>
        /// The argument is ignored and no settings are kept, unlike the SDK's SwrveConfig, whose
        /// fields carry the app's settings.
        /// </summary>
        public SwrveConfig(uint dummy)
        {
        }
    }

    public interface ISwrveStorage
    {
        string Load(string tag, string userId);

        string LoadSecure(string tag, string userId);

        void Remove(string tag, string userId);

        void Save(string tag, string data, string userId);

        void SaveSecure(string tag, string data, string userId);

        void SetSecureFailedListener(Action callback);
    }
}

namespace Swrve.Storage
{
    public class SwrveFileStorage
    {
        public SwrveFileStorage(uint dummy)
        {
        }
    }

    public class SwrvePlayerPrefsStorage
    {
        public SwrvePlayerPrefsStorage(uint dummy)
        {
        }
    }
}

namespace Swrve.REST
{
    public class RESTClient
    {
        public RESTClient(uint dummy)
        {
        }
    }

    public class RESTResponse
    {
        public RESTResponse(uint dummy)
        {
        }
    }
}

namespace Swrve.ResourceManager
{
    public class SwrveResource
    {
        public SwrveResource(uint dummy)
        {
        }
    }

    public class SwrveResourceManager
    {
        public SwrveResourceManager(uint dummy)
        {
        }
    }
}

namespace Swrve.IAP
{
    public class Base64EncodedReceipt
    {
        public Base64EncodedReceipt(uint dummy)
        {
        }
    }

    public class RawReceipt
    {
        public RawReceipt(uint dummy)
        {
        }
    }
}

namespace Swrve.Device
{
    public class DeviceCarrierInfo
    {
        public DeviceCarrierInfo(uint dummy)
        {
        }
    }
}

namespace Swrve.Input
{
    public class NativeInputManager
    {
        public NativeInputManager(uint dummy)
        {
        }
    }
}

namespace Swrve.Helpers
{
    public class PostBodyBuilder
    {
        public PostBodyBuilder(uint dummy)
        {
        }
    }

    public class ResponseBodyTester
    {
        public ResponseBodyTester(uint dummy)
        {
        }
    }

    public class UnityWwwHelper
    {
        public UnityWwwHelper(uint dummy)
        {
        }
    }
}

namespace Swrve.Messaging
{
    /// <summary>
    /// Holds no coordinates in this stub, unlike the SDK's Point, which has X and Y.
    /// </summary>
    public struct Point
    {
    }

    public class SwrveAppStore
    {
        public SwrveAppStore(uint dummy)
        {
        }
    }

    public class SwrveButton
    {
        public SwrveButton(uint dummy)
        {
        }
    }

    public class SwrveCampaign
    {
        public SwrveCampaign(uint dummy)
        {
        }
    }

    public class SwrveImage
    {
        public SwrveImage(uint dummy)
        {
        }
    }

    public class SwrveMessage
    {
        public SwrveMessage(uint dummy)
        {
        }
    }

    public class SwrveMessageFormat
    {
        public SwrveMessageFormat(uint dummy)
        {
        }
    }

    public class SwrveMessageRenderer
    {
        public SwrveMessageRenderer(uint dummy)
        {
        }
    }

    public class SwrveQAUser
    {
        public SwrveQAUser(uint dummy)
        {
        }
    }

    public class SwrveWidget
    {
        public SwrveWidget(uint dummy)
        {
        }
    }

    public interface ISwrveMessageAnimator
    {
        void InitMessage(SwrveMessageFormat format);

        void AnimateMessage(SwrveMessageFormat format);

        void AnimateButton(SwrveButton button);

        void AnimateButtonPressed(SwrveButton button);

        bool IsMessageDismissed(SwrveMessageFormat format);
    }
}

/// <summary>
/// Named by the engine glue in the global namespace.
/// </summary>
public class IapRewards
{
    /// <summary>
    /// The argument is ignored and no rewards are kept, unlike the SDK's IapRewards, which gathers
    /// the currency and items given for a purchase.
    /// </summary>
    public IapRewards(UIntPtr dummy)
    {
    }
}

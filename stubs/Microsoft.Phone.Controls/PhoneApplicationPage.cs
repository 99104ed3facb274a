// Stand-in for the phone host's page (Microsoft.Phone.Controls of Windows Phone 8, not rebuilt):
// the page that hosts the app and gives the UI thread's Dispatcher.
using System.Windows;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
    }
}

/*
 * Shows a splash page for a fixed time and then navigates back to the previous page. The
 * constructor rotates and scales the image once. Each arrival at the page restarts the timer, and
 * its first tick stops it and calls GoBack.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using System.Windows.Media;
using System.Windows;

using System.Windows.Threading;

namespace FalloutPip_Boy
{
    public partial class ResumeSplash : PhoneApplicationPage
    {
        /// <summary>
        /// Seconds the splash stays visible before the page goes back.
        /// </summary>
        private const int SHOWN_TIME = 5;
        private DispatcherTimer _timer;

        public ResumeSplash()
        {
            InitializeComponent();
            SetImageRenderTransform();
        }

        /// <summary>
        /// Rotate the image 90 degrees counter clockwise and scale its height and width
        /// by the viewport's height / width ratio
        /// </summary>
        private void SetImageRenderTransform()
        {
            var compositeTransform = new CompositeTransform();
            var host = Application.Current.Host.Content;
            compositeTransform.Rotation = -90;
            // Both axes get the same ratio: for example, a host 800 tall and 480 wide gives 800 /
            // 480 ≈ 1.67.
            compositeTransform.ScaleY = compositeTransform.ScaleX = host.ActualHeight / host.ActualWidth;
            ResumeSplashImage.RenderTransform = compositeTransform;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            SetTimer();
        }

        private void SetTimer()
        {
            // Clearing first leaves only one timer running after repeated navigation to this page.
            ClearTimer();
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(SHOWN_TIME);
            _timer.Tick += OnTimerTick;
            _timer.Start();
        }

        private void ClearTimer()
        {
            if (_timer != null)
            {
                // Detaching the handler keeps a discarded timer from calling OnTimerTick.
                _timer.Tick -= OnTimerTick;
                _timer.Stop();
                _timer = null;
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Clearing before GoBack means only the first tick navigates back.
            ClearTimer();
            NavigationService.GoBack();
        }
    }
}

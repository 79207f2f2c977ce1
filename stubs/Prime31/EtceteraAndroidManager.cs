// Stand-in for Prime31's EtceteraAndroidManager (Unity plug-in): the native dialog events; tests click alert buttons through ClickAlertButton.
using System;

namespace Prime31
{
    public class EtceteraAndroidManager
    {
        public static event Action<string> alertButtonClickedEvent;
        public static event Action alertCancelledEvent;
        public static event Action<string> albumChooserSucceededEvent;
        public static event Action albumChooserCancelledEvent;

        /// <summary>Taps the alert button with this title: raises alertButtonClickedEvent.</summary>
        public static void ClickAlertButton(string pButtonTitle)
        {
            if (alertButtonClickedEvent != null)
            {
                alertButtonClickedEvent(pButtonTitle);
            }
        }

        internal static void RaiseAlbumChooserCancelled()
        {
            if (albumChooserCancelledEvent != null)
            {
                albumChooserCancelledEvent();
            }
        }
    }
}

// Stand-in for Prime31's EtceteraAndroid (Unity plug-in): records alerts, logs toasts and the text-to-speech start; no album, no gallery, opens nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class EtceteraAndroid
    {
        /// <summary>Every alert shown, in order: { title, message, button[, other button] }.</summary>
        public static readonly List<string[]> ShownAlerts = new List<string[]>();

        public static void initTTS()
        {
            Debug.Log("Etcetera: initTTS");
        }

        public static void setAlertDialogTheme(int pTheme)
        {
        }

        public static void showAlert(string pTitle, string pMessage, string pButton)
        {
            ShownAlerts.Add(new string[] { pTitle, pMessage, pButton });
            Debug.Log("Etcetera alert: " + pTitle + " | " + pMessage + " | " + pButton);
        }

        public static void showAlert(string pTitle, string pMessage, string pButton, string pOtherButton)
        {
            ShownAlerts.Add(new string[] { pTitle, pMessage, pButton, pOtherButton });
            Debug.Log("Etcetera alert: " + pTitle + " | " + pMessage + " | " + pButton + " | " + pOtherButton);
        }

        public static void showToast(string pMessage, bool pLong)
        {
            Debug.Log("Etcetera toast: " + pMessage);
        }

        /// <summary>There is no gallery: saves nothing and answers false.</summary>
        public static bool saveImageToGallery(string pImagePath, string pTitle)
        {
            Debug.Log("Etcetera: no gallery, " + pImagePath + " not saved");
            return false;
        }

        /// <summary>There is no album: the chooser is cancelled at once (albumChooserCancelledEvent).</summary>
        public static void promptForPictureFromAlbum(string pName)
        {
            Debug.Log("Etcetera: no album, chooser cancelled");
            EtceteraAndroidManager.RaiseAlbumChooserCancelled();
        }
    }
}

// Framework: what a scene manager asks of the game's host controller (roots, recognizers, readiness gates, scene callbacks).
using UnityEngine;

namespace TallenorCommon.SceneManagement
{
    public interface ITallenorSceneManagerController
    {
        /// <summary>
        /// TallenorSceneManagerBase calls these in order. WillEnter comes after its elements are
        /// initialised, DidEnter after PlayStart, WillExit when the exit starts, and DidExit after
        /// clean-up.
        /// </summary>
        void OnSceneWillEnter(TallenorSceneManagerBase pSceneManager);
        void OnSceneDidEnter(TallenorSceneManagerBase pSceneManager);
        void OnSceneWillExit(TallenorSceneManagerBase pSceneManager);
        void OnSceneDidExit(TallenorSceneManagerBase pSceneManager);

        /// <summary>
        /// The base subscribes only tap, drag and pinch, and it skips any of these that is null.
        /// </summary>
        TapRecognizer GestureTapRecognizer { get; }
        DragRecognizer GestureDragRecognizer { get; }
        PinchRecognizer GesturePinchRecognizer { get; }
        SwipeRecognizer GestureSwipeRecognizer { get; }
        DragRecognizer GestureTwoFingerDragRecognizer { get; }
        FingerDownDetector GestureFingerDownRecognizer { get; }
        FingerUpDetector GestureFingerUpRecognizer { get; }
        LongPressRecognizer GestureLongPressRecognizer { get; }

        /// <summary>
        /// The content and background roots are read once, when MainController is set.
        /// </summary>
        Transform SceneContentRootTrans { get; }
        Transform SceneBackgroundRootTrans { get; }
        Transform SceneUIRootTrans { get; }

        /// <summary>
        /// Update polls these gates every frame. IsReadyForSceneExit is polled twice: once before
        /// WillExit and again before clean-up.
        /// </summary>
        bool IsReadyForSceneInit { get; }
        bool IsReadyForScenePlay { get; }
        bool IsReadyForSceneExit { get; }

        bool MusicIsOn { get; set; }
    }
}

using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game.App
{
    
    public static class AppHelper
    {
        /// <summary>
        /// Enables us to know if the game is currently quitting or not. We can use this to check
        /// if an operation is accossiated with quitting such as tearing down OnDestroy but not
        /// when disabling during play mode.
        /// </summary>
        public static bool Quitting => m_quitting;

        private static bool m_quitting;

        /// <summary>
        /// Runs on load so the flag is reset for each play session.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        private static void OnStart()
        {
            m_quitting = false;
            Application.quitting += OnQuit;
        }

        private static void OnQuit()
        {
            m_quitting = true;
        }

        /// <summary>
        /// Called when the application is wanting to close. The application can prevent this
        /// by cancelling the quit event.
        /// </summary>
        public static void Quit()
        {
            // Assets are unloaded even when a listener later cancels the quit.
            UnityEngine.Resources.UnloadUnusedAssets();
            
            // The flag is set before dispatch so that a listener's CancelQuit, which clears it, is
            // seen by the check below. Swapping these two lines would ignore cancellations.
            m_quitting = true;
            EventBus.Dispatch(AppEvents.BEFORE_APP_QUIT);

            if (!m_quitting)
                return;
                
            CloseApplication();
        }

        public static void CancelQuit()
        {
            m_quitting = false;
        }
        
        /// <summary>
        /// Closes the application, bypassing any quit cancellations.
        /// </summary>
        public static void CloseApplication()
        {
            Application.Quit();
        }
    }
    
    
}

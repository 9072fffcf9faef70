using System;
using Firebase.Crashlytics;
using Java.Interop;
using Xamarin.Forms.Platform.Android;
using Android.Webkit;

namespace PrivaDor.Droid.CustomRenderer
{
    ////Code reference - http://blog.xamarin.com/webview-as-a-ui-control/
    public class JSBridge : Java.Lang.Object
    {
        #region Fields

        /// <summary>
        /// Held weakly so the Java-side bridge object does not keep the renderer alive after its
        /// view is torn down.
        /// </summary>
        readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JSBridge"/> class.
        /// </summary>
        /// <param name="hybridRenderer">Hybrid renderer.</param>
        public JSBridge(HybridWebViewRenderer hybridRenderer)
        {
            hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
        }
        #endregion
        #region Methods

        /// <summary>
        /// Executes the action sent by JavaScript
        /// </summary>
        /// <param name="data">The event Type</param>
        ////Code reference - STEP 6
        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            // JavaScript reaches this through the exported name "invokeAction". Exceptions are
            // logged instead of being thrown back across the bridge.
            try
            {
                HybridWebViewRenderer hybridRenderer;
                // If the renderer has already been collected, the JavaScript call is dropped
                // silently.
                if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
                {
                    hybridRenderer.Element.InvokeAction(data);
                }
            }
            catch (Exception ex)
            {
                FirebaseCrashlytics.Instance.Log(ex.Message);
            }
        }

        #endregion
    }
}

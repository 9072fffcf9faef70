/*
 * Xamarin.Forms view with a bindable Uri and two outward channels: one registered string callback
 * fired by InvokeAction, and an event raised by CallNativeMethod for every subscriber.
 */
using System;
using Xamarin.Forms;

namespace PrivaDor.CustomControls
{
	public class HybridWebView : View
	{
		/// <summary>
		/// Holds at most one callback, so a later RegisterAction replaces the earlier one rather
		/// than adding to it.
		/// </summary>
		Action<string> action;

		public string Uri
		{
			get { return (string)GetValue(UriProperty); }
			set { SetValue(UriProperty, value); }
		}

		public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(HybridWebView), null);

		public void RegisterAction(Action<string> callback)
		{
			action = callback;
		}

		public void Cleanup()
		{
			action = null;
		}

		public void InvokeAction(string data)
		{
			// Does nothing when no callback is set, including after Cleanup, or when data is null.
			if (action == null || data == null)
			{
				return;
			}
			action.Invoke(data);
		}     

        public event WebViewRendererDelegate WebViewRendererEvent;

        public delegate void WebViewRendererDelegate(object eventType);

        public void CallNativeMethod(object eventType)
        {
           
                // With no subscribers the null-conditional call is a no-op.
                WebViewRendererEvent?.Invoke(eventType);

         
        }       
    }
}

/*
 * Content view for the offline state that clears the app-wide offline flag when built and, on each
 * button click, checks network reachability before opening the landing page or updating its label.
 */
using System;
using PrivaDor.Utilities;
using PrivaDor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaDor.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfflinePage : ContentView
    {
        bool isOnline = true;

        public OfflinePage()
        {
            InitializeComponent();
            // Runs on every construction, so creating this view resets the shared flag before any
            // network check.
            App.isOfflineMode = false;
        }

        public async void Handle_Clicked(object sender, EventArgs e)
        {
            // Re-queried per click through the platform service, so the stored value only reflects
            // the latest attempt.
            isOnline = DependencyService.Get<IDeviceState>().isNetworkReachable();
            if (isOnline)
            {
                await Navigation.PushAsync(new LandingPage());
            }
            else
            {
                NetwrkMsgLbl.Text = "Still waiting for network";
            }
        }
    }
}

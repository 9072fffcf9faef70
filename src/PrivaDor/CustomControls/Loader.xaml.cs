/*
 * Reusable content view whose layout comes entirely from its compiled XAML; the constructor only
 * builds that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaDor.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loader : ContentView
    {
        public Loader()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind that only loads the compiled XAML layout; the bindings fill in all the displayed
 * values.
 */
using ZXing.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_biglietto : ContentView
    {
        public view_biglietto()
        {
            // Without this call the view stays empty and the QRCode field stays null.
            InitializeComponent();
        }
    }
}

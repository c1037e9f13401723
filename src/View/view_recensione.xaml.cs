/*
 * Code-behind that only builds the review row declared in XAML.
 */
using Plugin.Settings;
using Xamarin.Forms;

namespace Hangover.View
{
    public partial class view_recensione : ContentView
    {
        public view_recensione()
        {
            // Bindings take values once a BindingContext is set.
            InitializeComponent();
        }
    }
}

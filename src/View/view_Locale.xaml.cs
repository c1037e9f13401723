/*
 * Builds the venue card from its compiled XAML and exposes the root stack holding the card and ad
 * frames.
 */
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_Locale : ContentView
    {
        /// <summary>
        /// Returns null until InitializeComponent has created the XAML elements.
        /// </summary>
        public StackLayout layoutPagina { get { return stackPagina; } }

        public view_Locale()
        {
            InitializeComponent();
        }
    }
}

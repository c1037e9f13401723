/*
 * Event card for lists and carousels; the BindingContext is an Evento or an
 * EventoPubblicitario, whose ad slots show the banner frame instead of the card.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Celle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_evento_new : ContentView
    {
        public view_evento_new()
        {
            InitializeComponent();
        }
    }
}

/*
 * User row for lists and carousels: round profile picture, full name and status of the
 * Utente in the BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Celle
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_utente_orizzontale : ContentView
    {
        public view_utente_orizzontale()
        {
            InitializeComponent();
        }
    }
}

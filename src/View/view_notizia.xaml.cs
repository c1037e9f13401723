/*
 * Code-behind for the news card; its picture and text bind to url_immagine and testo_notizia on
 * the BindingContext.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Model;
using Newtonsoft.Json;


namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_notizia : ContentView
    {
        public view_notizia ()
        {
            InitializeComponent ();
        }
	}
}

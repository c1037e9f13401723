/*
 * Code-behind for a tutorial page that shows a title label above an image.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_paginaTutorial : ContentView
    {
        public view_paginaTutorial ()
        {
            InitializeComponent ();
        }
        public view_paginaTutorial(string titolo, string source)
        {
            // This must run first, because lbl_titolo and img_tutorial stay null until the XAML is
            // loaded.
            InitializeComponent();
            lbl_titolo.Text = titolo;
            // The string is implicitly converted to an ImageSource.
            img_tutorial.Source = source;
        }
    }
}

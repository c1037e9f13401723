/*
 * Shows one picture on its own page, from either a source string or another Image view whose
 * current source is reused.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_AnteprimaFoto : ContentPage
    {
        public cp_AnteprimaFoto(string ImageSource)
        {
            InitializeComponent();
            image.Source = ImageSource;
        }

        public cp_AnteprimaFoto(Image ImageSource)
        {
            InitializeComponent();
            // Only the other view's source is taken over, not the view itself.
            image.Source = ImageSource.Source;
        }
    }
}

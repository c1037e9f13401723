/*
 * Lets the user pick a star rating with a slider bounded by Evento's minimum and maximum vote, and
 * shows the current value as filled and empty stars in a label; callers read the chosen rating
 * back as an integer.
 */
using Hangover.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_stelle : ContentView
    {
        public view_stelle()
        {
            InitializeComponent();
            inizializzaSlider();
        }

        private void inizializzaSlider()
        {
            slider_stelle.Maximum = Evento.MASSIMOVOTO;
            slider_stelle.Minimum = Evento.MINIMOVOTO;
            slider_stelle.Value = 5;
        }

        public int getNumeroStelle()
        {
            // The cast truncates a fractional slider value, so 3.7 reads as 3.
            return (int) slider_stelle.Value;
        }

        private void gestisciVariazioneSlider(object sender, ValueChangedEventArgs e)
        {
            Slider s = sender as Slider;
            mostraStelle((int)s.Value);
        }

        private void mostraStelle(int numero)
        {
            string s = "";
            for (int x = 0; x < numero; x++)
            {
                s = s + " ★";
            }
            // Empty stars pad the row up to the maximum vote; with a maximum of 5 and a value of
            // 3, the label shows three ★ then two ☆.
            for (int x = 0; x < Evento.MASSIMOVOTO - numero; x++)
            {
                s = s + " ☆";
            }
            lbl_stars.Text = s;
        }
    }
}

/*
 * Sets up a 5–100 km slider that starts at its midpoint and fills both side labels. On every move
 * it rewrites the left label with the whole kilometres chosen, then re-raises the change to
 * subscribers. InitializeComponent must run first, because the named slider and labels exist only
 * after it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_distance_slider : ContentView
    {
        private static float DISTANZA_MINIMA_KM = 5;
        public static float DISTANZA_MAX_KM = 100;

        public event EventHandler ValueChanged;

        public float getMinimumDistance
        {
            get
            {
                return DISTANZA_MINIMA_KM;
            }
        }

        public float getMaximumDistance
        {
            get
            {
                return DISTANZA_MAX_KM;
            }
        }

        public view_distance_slider()
        {
            InitializeComponent();

            // The empty handler keeps ValueChanged non-null, so invoking it directly in the slider
            // handler cannot throw when nobody subscribes.
            ValueChanged += (sender, e) => { };
            inizializzaSlider(slider_distanza);
            inizializzaLBLDistanza(min_distance_lb, "minimo");
            inizializzaLBLDistanza(max_distance_lbl, "massimo");
        }

        void gestisciCambiamentoSlider(System.Object sender, ValueChangedEventArgs e)
        {
            var input = sender as Slider;
            if (input != null)
            {
                var newStep = input.Value;
                // Rounds down, so a value of 52.5 shows as 52km.
                min_distance_lb.Text = Math.Floor(newStep).ToString() + "km";
                ValueChanged(sender, e);
            }
        }

        public void inizializzaLBLDistanza(Label label, string tipo)
        {
            // Any tipo other than minimo gets the all label.
            if (tipo.Equals("minimo"))
            {
                //KM da cui parte il percorso
                label.Text = DISTANZA_MINIMA_KM.ToString() + " km";
                return;
            }
            
            //max di km selezionabili
            label.Text = AppResources.lbl_all;
        }

        public void inizializzaSlider(Slider input)
        {
            //lo slider non è di base conforme al colore Hangover, applico effetto
            input.Effects.Add(Effect.Resolve("EffectsSlider.RangeSliderEffect"));

            // Maximum goes first because Xamarin.Forms rejects a Minimum above the current
            // Maximum, which defaults to 1.
            input.Maximum = DISTANZA_MAX_KM; //distanza max
            input.Minimum = DISTANZA_MINIMA_KM; //distanza min
            // (100 + 5) / 2 gives 52.5.
            input.Value = (DISTANZA_MAX_KM + DISTANZA_MINIMA_KM) / 2; //distanza media
        }
    }
}

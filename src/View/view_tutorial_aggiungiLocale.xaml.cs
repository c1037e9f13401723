/*
 * Loads venues near the user's position within the slider's maximum distance, orders them with the
 * favourites comparer and shows them in the XAML-declared loading carousel, one add-venue view per
 * item. A failed lookup shows its message and stops, and an empty result shows the empty-carousel
 * notice instead.
 */
using Hangover.Model;
using Hangover.PersistanceStorage;
using Hangover.Comparatori;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_tutorial_aggiungiLocale : ContentView
    {
        public view_tutorial_aggiungiLocale()
        {
            InitializeComponent();
        }

        public async System.Threading.Tasks.Task generaListaLocali() {
            #region prendo i locali vicini
            // The position is requested only when none is cached yet.
            if (App.getCorrente().posizione == null) {
                await App.getCorrente().getPosizioneAsync();
                if (App.getCorrente().posizione == null) {
                    view_carosello.mostraAvvisoCarouselVuota();
                    return;
                }
            }

            PersistanceStorage.PersistanceStorage.localiWrapper lw = await PersistanceStorage.PersistanceStorage.Instance.getLocaliViciniAsync(App.getCorrente().posizione, 
                view_distance_slider.DISTANZA_MAX_KM);

            // On failure the carousel is left untouched.
            if (!lw.isSuccessFull()){
                await App.mostraErrore(lw.message);
                return;
            }

            List<Locale> locali = lw.getLocali();
            #endregion
            #region ordino i locali
            locali.Sort(new comparatore_LocalePreferiti());

            if (locali.Count == 0){
                view_carosello.mostraAvvisoCarouselVuota();
                return;
            }
            #endregion

            view_carosello.aggiornaCarousel(locali);
            // Each carousel item gets a fresh view_AggiungiLocale holding a reference to the
            // carousel.
            view_carosello.carousel.ItemTemplate = new DataTemplate(() => {
                return new view_AggiungiLocale(view_carosello.carousel);
            });

            // The list is non-empty here, so the first sorted venue is selected.
            view_carosello.carousel.CurrentItem = locali.FirstOrDefault();
        }
    }
}

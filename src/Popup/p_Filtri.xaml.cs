/*
 * Filtering popup over a list of events. The constructor stores the full list and fills the genre
 * picker. The control handlers write each choice (genre, price ceiling, day toggle, date) into a
 * single searchWrapper instance. When filters are applied, that wrapper filters the stored list,
 * the popup closes, an analytics event records the choice, and filterSelected is raised on the
 * main thread with the filtered list as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup;
using Hangover.Model;
using Hangover.Sistema;
using Hangover.Converter;
using Hangover.PersistanceStorage;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

namespace Hangover.Popup
{
	 [XamlCompilation (XamlCompilationOptions.Compile)] 
    public partial class p_Filtri 
    {
        /// <summary>
        /// The first entry is the "everything" label, which esitoRicerca treats as no genre
        /// restriction; it is also the default for both the picker and searchWrapper.genere.
        /// </summary>
        public static List<string> GENERI = new List<string>() {AppResources.lbl_everything, "Misto", "Pop", "Commerciale", "Techno", "Elettronica", "Hip Hop", "Latina", "Lounge", "Indie", "Techno", "Trap", "House", "Raggaeton", "Rock", "Jazz", };

        public event EventHandler filterSelected;
        List<Evento> tutti = new List<Evento>();
        String EVENTNAME = "filtriApplicati";
        searchWrapper search = new searchWrapper();

        public p_Filtri(List<Evento> tutti)
        {
            this.tutti = tutti;

            InitializeComponent();

            picker_genere.ItemsSource = GENERI;
            picker_genere.SelectedItem = GENERI.FirstOrDefault();

            // Both handlers only copy control state into search, so nothing is filtered until the
            // apply handler runs.
            view_giorno.toggle.Toggled += (gestisciSwitch);
            view_giorno.picker.DateSelected += (gestisciSelezioneData);

           
        }



        private void gestisciApplicazioneFiltri(object sender, EventArgs e)
        {
            var filtrati = search.esitoRicerca(tutti);
            Navigation.PopPopupAsync(true);

           // The logged values are the current user's id, the system timestamp, the chosen genre
           // and the raw slider price.
           PersistanceStorage.PersistanceStorage.Instance.generaEvento(EVENTNAME,

                 new Dictionary<string, String>
                 {
                     {"userID", App.getCorrente().getNotNullableID()},
                     {"date", Sistema.Sistema.Instance.getData().ToString()},
                     {"filter", search.genere},
                     {"price", search.prezzo.ToString() }
                 });

            // The filtered list travels as the sender argument, not in the EventArgs, so
            // subscribers must cast sender back to List<Evento>.
            Device.BeginInvokeOnMainThread(() => filterSelected(filtrati, e));
            
        }

        private void gestisciChiusuraPopup(object sender, EventArgs e)
        {
           
            Navigation.PopPopupAsync(true);
        }


        /// <summary>
        /// Mutable criteria holder whose defaults are every genre, the system timestamp as the
        /// date, date filtering on and a price ceiling of 0. Until the slider moves, only free
        /// events and paid events whose user price is at most 0 pass.
        /// </summary>
        public class searchWrapper
        {

            public string genere = GENERI[0];
            public DateTime data = Hangover.Converter.converter_DateTime.UnixTimeStampToDateTime(Sistema.Sistema.Instance.getData());
            public bool shouldFilterDate = true;
            public double prezzo=0;


            /// <summary>
            /// Free events are kept whatever their genre or price. A paid event needs the current
            /// user's price to be at most prezzo, and also an exact genre match unless genre is the
            /// everything label. Example with genre "Rock" and prezzo 10: a free Jazz event passes,
            /// a paid Rock event at 8 passes, and a paid Rock event at 12 does not.
            /// </summary>
            public List<Evento> esitoRicerca(List<Evento> tutti)
            {
                //FILTRA PER GRATUITO

                List<Evento> risultati = new List<Evento>();
                foreach (Evento evento in tutti)
                {
                    if (evento.isGratuito())
                    {
                        risultati.Add(evento);
                    }
                }


                var listaPagate = tutti.FindAll(evento => !evento.isGratuito());
                if (genere.Equals(AppResources.lbl_everything))
                {

                    risultati.AddRange(listaPagate.FindAll(evento => evento.getPrezzoUtente().getPrezzo(App.getCorrente()) <= prezzo)); 
                    //se il genere è everything, cerco solo in base al prezzo, che devo pagare effettivamente o uno sconto sta;
                }
                else
                {
                    risultati.AddRange(listaPagate.FindAll(evento => evento.Genere.Equals(genere) && evento.getPrezzoUtente().getPrezzo(App.getCorrente()) <= prezzo));
                }


                if (shouldFilterDate)
                {
                    // This step runs last, so the date check narrows free and paid results alike.
                    risultati = risultati.FindAll(evento => evento.isOggi(data));
                }

               
                return risultati;
            }
        }

        void gestisciSwitch(object sender, ToggledEventArgs e)
        {
            if (((Switch)sender).IsToggled)
            {
                search.shouldFilterDate = true;
            }
            else
            {
                search.shouldFilterDate = false;
            }

        }

        void gestisciSelezioneData(object sender, DateChangedEventArgs e)
        {
            DatePicker picker = (DatePicker)sender;
            search.data = picker.Date;

        }

        void gestisciCambiamentoGenere(object sender, EventArgs e)
        {
            search.genere = (sender as Picker).SelectedItem as string;
        }

        void gestisciSliderPrezzo(object sender, ValueChangedEventArgs e)
        {
            Slider slider = (sender as Slider);
            search.prezzo = slider.Value;
            // Example: a value of 12.7 shows "12 Euro", but search.prezzo keeps 12.7, so an event
            // priced 12.5 still passes. The label shows everything only when the value equals
            // Maximum, and even then the ceiling stays that number.
            if (search.prezzo == 0)
            {
                lbl_prezzo.Text = AppResources.lbl_free;
            }
            else if (search.prezzo == slider.Maximum)
            {
                lbl_prezzo.Text = AppResources.lbl_everything;
            }
            else
            {
                lbl_prezzo.Text = Math.Floor(slider.Value) + " Euro";
            }
        }



    }
}

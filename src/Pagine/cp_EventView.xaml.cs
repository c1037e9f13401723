/*
 * A page that loads events and shows them in one list under three segments: nearby events within
 * the slider's distance, favourites, and nearby events ordered by participants. getDataAsync loads
 * the reference date, then the events in range, then the favourites, then builds the hot list from
 * the range list, and finally fills the list for the selected segment. The three lists and the
 * date are static, so every instance of the page shares them. Position changes, pull-to-refresh,
 * the slider, the today switch and segment changes all end in refreshElementiLista, which rebinds
 * the list view.
 */
using Hangover.Abstract;
using Hangover.Celle;
using Hangover.Comparatori;
using Hangover.Model;
using Hangover.Popup;
using Hangover.Pubblicita;
using static Hangover.Pubblicita.SistemaPubblicitario;
using Hangover.View;
using Rg.Plugins.Popup.Extensions;
using SegmentedControl.FormsPlugin.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_EventView : abstract_FirstPage
    {

        /// <summary>
        /// Shared by every instance of the page; eventiRange holds only events that are enabled and
        /// not finished at oggi.
        /// </summary>
        public static List<Evento> eventiRange = new List<Evento>();
        public static List<Evento> eventiPreferiti = new List<Evento>();
        public static List<Evento> eventiHot = new List<Evento>();

        /// <summary>
        /// Reference date read from storage as a Unix timestamp; isFinito and isOggi compare events
        /// against it rather than the device clock.
        /// </summary>
        public static DateTime oggi;

        public cp_EventView()
        {
            // The page subscribes to position changes before its UI exists; the handler runs its
            // work on the main thread.
            App.getCorrente().positionChanged += userPositionChanged;
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            inizializzaInterfaccia();
            // Not awaited, so loading continues after the constructor returns; errors are caught
            // and shown inside getDataAsync.
            getDataAsync();

        }

        public override void onPageAppearing()
        {
            base.onPageAppearing();
            NavigationPage.SetHasNavigationBar(this, false);
            App.menu.mostraTabBar();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.menu.mostraTabBar();
        }

        private void inizializzaInterfaccia()
        {
            // The map button stays disabled until events in range have been loaded successfully.
            disabilitaBottoneMappa();

            // Pages taller than 800 units get a 20-unit margin on every side of the segmented
            // control.
            if (Xamarin.Forms.Application.Current.MainPage.Height > 800)
            {
                stackSegmented.Margin = new Xamarin.Forms.Thickness(20, 20, 20, 20);
            }
        }

        private void abilitaBottoneMappa() 
        {
            btn_mappa.IsEnabled = true;
            btn_mappa.TextColor = Color.FromHex("#FF7F00");
        }

        private void disabilitaBottoneMappa() 
        {
            btn_mappa.IsEnabled = false;
            btn_mappa.TextColor = Color.Gray;
        }

        public async Task getDataAsync()
        {
            try
            {
                if (!listview_eventi.IsRefreshing)
                {
                    listview_eventi.IsRefreshing = true;
                }

                // oggi must be set first because every later filter compares events against it.
                oggi = Converter.converter_DateTime.UnixTimeStampToDateTime((await PersistanceStorage.PersistanceStorage.Instance.getDataAsync()).data);

                // Range events must load before getEventiHot, which reads eventiRange.
                await getEventiFromDistanza();
                await mostraTutorial();
                await getEventiPreferiti();
                eventiHot = getEventiHot();

                gestisciCambioSegmentedEventi(SegControl.SelectedSegment);
                listview_eventi.IsRefreshing = false;

            }
            catch (Exception e)
            {
                // Any failure in the sequence stops the refresh spinner and shows the exception
                // message, leaving the lists as they were.
                listview_eventi.IsRefreshing = false;
                await App.mostraErrore(e.Message);
            }
        }

        private async Task getEventiFromDistanza()
        {

            // The position is requested once if missing; if it is still null a popup is shown and
            // eventiRange keeps its previous content.
            if (App.getCorrente().posizione == null) await App.getCorrente().getPosizioneAsync();

            if (App.getCorrente().posizione == null)
            {
                await Navigation.PushPopupAsync(new p_PopupPosizione());
                return;
            }

            // The query radius is the slider's maximum distance, not its current value, so moving
            // the slider later only filters this list locally.
            PersistanceStorage.PersistanceStorage.eventiWrapper wrapper = await PersistanceStorage.PersistanceStorage.Instance.getEventiFromRaggioAsync(App.getCorrente().posizione, frame_slider.getMaximumDistance);

            if (wrapper.isSuccessFull() == false)
            {
                await App.mostraErrore(wrapper.message);
                return;
            }

            if (wrapper.isSuccessFull())
            {
                // The date is converted back to a Unix timestamp for isFinito; finished or
                // disabled events are dropped.
                eventiRange = wrapper.getEventi().FindAll(evento => (evento.isFinito(Converter.converter_DateTime.DataTimeToUnixTimeStamp(oggi)) == false &&
                         evento.Abilitato == true));


                abilitaBottoneMappa();

            }


        }

        private async Task getEventiPreferiti()
        {
            // Preferiti lista


            PersistanceStorage.PersistanceStorage.eventiWrapper wrapper = await PersistanceStorage.PersistanceStorage.Instance.getEventiFromPreferitiAsync(App.getCorrente());

            if (wrapper.isSuccessFull() == false)
            {
                await App.mostraErrore(wrapper.message);
                return;
            }

            // Same filter as the range list: only enabled events that have not finished at oggi.
            List<Evento> eventi_fav = wrapper.getEventi().FindAll(evento => evento.isFinito(Converter.converter_DateTime.DataTimeToUnixTimeStamp(oggi)) == false &&
                                                                                    evento.Abilitato == true).ToList();

            if (eventi_fav != null)
            {
                // Sorting and then reversing leaves the favourites in the opposite of
                // comparatore_EventiDataFine's order.
                eventi_fav.Sort(new comparatore_EventiDataFine());
                eventi_fav.Reverse();
                eventiPreferiti = eventi_fav;

            }
        }

        private List<Evento> getEventiHot()
        {



            // filtro_hot is the same list object as eventiRange, so the sort reorders eventiRange
            // in place and eventiHot ends up referring to that same list; lists with fewer than
            // two events are returned as they are.
            var filtro_hot = eventiRange;

            if (filtro_hot != null && filtro_hot.Count >= 2)
            {

                filtro_hot.Sort(new comparatore_EventiPerPartecipanti());
            }

            return filtro_hot;
        }

        /// <summary>
        /// Keeps events no farther than distanza and, when today is true, only those on oggi; e.g.
        /// with distanza 10 and events at 5, 10 and 12 the first two remain. Any exception yields
        /// an empty list.
        /// </summary>
        public List<Evento> filtraEventiDistanti(Single distanza, bool today)
        {

            try
            {
                // FindAll returns a new list, so the sorting below does not reorder eventiRange.
                var filtro_eventi_distanti = eventiRange.FindAll(evento => evento.distanza <= distanza);

                if (today)
                {
                    filtro_eventi_distanti = filtro_eventi_distanti.FindAll(evento => evento.isOggi(oggi));
                }


                if (filtro_eventi_distanti != null)
                {
                    filtro_eventi_distanti.Sort(new comparatore_EventiDataFine());
                    filtro_eventi_distanti.Reverse();

                    return filtro_eventi_distanti;
                }
            }
            catch (Exception e)
            {

            }
            //return the empty events list
            return new List<Evento>();
        }

        public List<Evento> filtraEventiPreferiti(bool today)
        {
            //Filtrare eventi preferiti

            try
            {
                // Without the today filter the shared list itself is returned; it was already
                // sorted in getEventiPreferiti.
                if (today == false) return eventiPreferiti;

                List<Evento> filtro_eventi_preferiti = eventiPreferiti.FindAll(evento => evento.isOggi(oggi));


                filtro_eventi_preferiti.Sort(new comparatore_EventiDataFine());
                filtro_eventi_preferiti.Reverse();
                return filtro_eventi_preferiti;
            }
            catch (Exception e)
            {

            }
            return new List<Evento>();
        }

        /// <summary>
        /// Only the range and hot lists are reloaded here; the date and favourites keep their
        /// earlier values.
        /// </summary>
        public async void userPositionChanged(object sender, EventArgs e)
        {

            Device.BeginInvokeOnMainThread(async () =>
            {
                listview_eventi.IsRefreshing = true;

                await getEventiFromDistanza();
                eventiHot = getEventiHot();
                gestisciCambioSegmentedEventi(SegControl.SelectedSegment);
                abilitaBottoneMappa();

                listview_eventi.IsRefreshing = false;
            });
        }

        private async void gestisciRefreshLista(object sender, EventArgs e)
        {
            await getDataAsync();
        }

        private void refreshElementiLista(List<Evento> eventi)
        {

            listview_eventi.ItemTemplate = new DataTemplate(typeof(cella_Evento_new));

            listview_eventi.ItemsSource = new List<EventoPubblicitario>();

            // If the returned object is not a List<EventoPubblicitario>, the as cast makes
            // ItemsSource null.
            listview_eventi.ItemsSource = Pubblicita.SistemaPubblicitario.Instance.aggiungiPubblicita(eventi) as List<EventoPubblicitario>;
        }

        private async void gestisciSelezioneMappa(object sender, EventArgs e)
        {
            // The map gets every event in range, ignoring the slider and today filters.
            await Navigation.PushAsync(new cp_MappaEventi(eventiRange));
        }

        private void gestisciSegmented(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {

            gestisciCambioSegmentedEventi(SegControl.SelectedSegment);


        }

        /// <summary>
        /// Index 0 shows the slider and today filters, 1 shows only the today filter, 2 shows none;
        /// any other index leaves the list unchanged.
        /// </summary>
        private void gestisciCambioSegmentedEventi(int indice)
        {

            switch (indice)
            {
                case 0: //eventi distanti

                    frame_slider.IsVisible = true;
                    frame_today.IsVisible = true;

                    // The current slider value is read by name from inside frame_slider.
                    refreshElementiLista(filtraEventiDistanti((float)frame_slider.FindByName<Slider>("slider_distanza").Value, button_filter_oggi.isON));


                    break;

                case 1: //eventi preferiti

                    frame_slider.IsVisible = false;
                    frame_today.IsVisible = true;

                    refreshElementiLista(filtraEventiPreferiti(button_filter_oggi.isON));
                    break;

                case 2://eventi hot

                    frame_slider.IsVisible = false;
                    frame_today.IsVisible = false;

                    refreshElementiLista(eventiHot);
                    break;

                default:
                    break;
            }
        }

        private async void gestisciSelezione(object sender, ItemTappedEventArgs e)
        {



            // Rows whose evento is null are ignored when tapped.
            EventoPubblicitario pubblicita = (EventoPubblicitario)((ListView)sender).SelectedItem;


            if (pubblicita.evento != null)
            {

                await Navigation.PushAsync(new cp_PaginaEvento(pubblicita.evento));

            }
        }

        /// <summary>
        /// Repeats the logic of filtraEventiDistanti using the moved slider's value, and rebinds
        /// the list whichever segment is selected; it does nothing while a refresh is running.
        /// </summary>
        private void gestisciCambiamentoSlider(object sender, EventArgs e)
        {

            var slider_distanza = sender as Slider;


            if (listview_eventi.IsRefreshing == false && eventiRange != null)
            {
                var filtro_eventi_distanti = new List<Evento>();

                if (button_filter_oggi.isON)
                {
                    // The "today" filter is combined with the slider's current value.
                    filtro_eventi_distanti = (eventiRange.Where(evento => evento.distanza <= slider_distanza.Value &&
                                                                evento.isOggi(oggi))).ToList();
                    filtro_eventi_distanti.Sort(new comparatore_EventiDataFine());
                    filtro_eventi_distanti.Reverse();

                }
                else
                {
                    filtro_eventi_distanti = (eventiRange.Where(evento => evento.distanza <= slider_distanza.Value)).ToList();
                    filtro_eventi_distanti.Sort(new comparatore_EventiDataFine());
                    filtro_eventi_distanti.Reverse();


                }

                refreshElementiLista(filtro_eventi_distanti);

            }
        }

        private void oggi_clicked(object sender, EventArgs e)
        {
            var button = sender as bttn_Switch;
            // The flag is flipped before the visual state is applied, so setOn or setOff matches
            // the new value before the current segment is re-rendered.
            button.isON = !button.isON;
            

            if (button.isON)
            {
                button.setOn();
            }
            else
            {
                button.setOff();
            }

            gestisciCambioSegmentedEventi(SegControl.SelectedSegment);

        }
    }
}

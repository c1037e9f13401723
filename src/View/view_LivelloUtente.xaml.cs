/*
 * Builds the signed-in user's status panel from scratch. It shows a label with the current status,
 * then a row holding the current-level review count, a progress bar and the next-level review
 * count, and finally a button for reviewing events. The constructor and aggiorna both swap Content
 * for a new panel from getStackStatus, which reads the current user's data again each time. Button
 * clicks pass through gestisciCreazioneRecensione to the public creazioneRecensione delegate,
 * which owning pages extend to react.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    public partial class view_LivelloUtente : ContentView
    {
        /// <summary>
        /// Owners should add handlers with += so that the empty handler set in the constructor
        /// stays and Invoke always has a target.
        /// </summary>
        public EventHandler creazioneRecensione;

        public view_LivelloUtente()
        {
            InitializeComponent();
            creazioneRecensione += 
                (sender, args) =>
                {
                    //deve essere inizializzato a vuoto, viene usato da chi crea
                    //questa view se si vuole che una determinata reazione abbia
                    //luogo alla pressione del bottone per creazione recensioni
                };
            this.Content = getStackStatus();
        }

        public void aggiorna()
        {
            // Rebuilds every control, so changed review counts or newly reviewable events show
            // only after this call. Handlers on creazioneRecensione belong to the view and survive
            // the rebuild.
            Content = getStackStatus();
        }

        public StackLayout getStackStatus()
        {

            StackLayout stack_status = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 10, 0, 0)
            };

            // Anonymous users get only the empty white stack with its top margin of 10. There is
            // no label, progress row or button, and the menu profile call below is skipped.
            if (App.isLoginAnonimo())
                return stack_status;

            //informazioni sul proprio livello attuale
            Label lbl_informazioni_livello = new Label()
            {
                TextColor = Color.FromHex("#FF7F00"),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 20,
                Text = App.getCorrente().getStatus
            };

            //aggiunge allo stack tale label
            stack_status.Children.Add(lbl_informazioni_livello);

            //si prendono informazioni sul prossimo livello al fine di mostrare una
            //progress-bar che mostrerá quanto manca al prossimo livello
            string prossimo_livello = App.getCorrente().statusDB.getNextStatus();
            int numero_recensioni_per_prossimo_livello = App.getCorrente().statusDB.getNumeroRecensioniProssimoLivello();

            //se esiste un prossimo livello
            if ((prossimo_livello != null) || (numero_recensioni_per_prossimo_livello != 0))
            {
                StackLayout box_livelli = new StackLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10,0,10,0),
                    HeightRequest = 70,
                    Spacing = 10,
                };

                Label num_recensioni = new Label()
                {
                    TextColor = Color.FromHex("#FF7F00"),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = App.getCorrente().statusDB.getNumeroRecensioniLivelloCorrente().ToString()
                };

                Label num_recensioni_prossimo_livello = new Label()
                {
                    TextColor = Color.FromHex("#FF7F00"),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = App.getCorrente().statusDB.getNumeroRecensioniProssimoLivello().ToString()
                };

                //informazioni sul raggiungimento del prossimo livello
                ProgressBar progress_bar = new ProgressBar()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Progress = App.getCorrente().statusDB.getProgressionLevel(),
                    ProgressColor = Color.FromHex("#FF7F00"),
                };

                //aggiunge allo stack la progress bar subito sotto al label relativo al livello attuale
                box_livelli.Children.Add(num_recensioni);
                // The order gives, left to right, the current count, the bar, then the target
                // count. The bar's FillAndExpand lets it take the width left between the two
                // labels.
                box_livelli.Children.Add(progress_bar);
                box_livelli.Children.Add(num_recensioni_prossimo_livello);
                stack_status.Children.Add(box_livelli);
            }

            // Runs on every rebuild for a logged-in user, whether or not the button is added
            // below.
            App.menu.mostraProfilo();

            //bottone che permette di creare nuove recensioni
            Button btn_create_recensione = new Button()
            {
                Text = AppResources.btn_write_review,
                BackgroundColor = Color.Transparent,
                BorderColor = Color.FromHex("#FF7F00"),
                TextColor = Color.FromHex("#FF7F00"),
                CornerRadius = 5,
                BorderWidth = 1,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 220
            };
            // A new button is created on each rebuild, so this subscription never builds up
            // duplicates.
            btn_create_recensione.Clicked += gestisciCreazioneRecensione;

            //aggiunge allo stack il bottone solo se ci sono eventi da recensire
            if (App.getCorrente().getEventiDaRecensire().Count != 0)
            {
                // When the button is shown, the top margin of 10 becomes a bottom margin of 10, so
                // the button has space below it.
                stack_status.Margin = new Thickness(0, 0, 0, 10);
                stack_status.Children.Add(btn_create_recensione);
            }
            return stack_status;
        }

        private void gestisciCreazioneRecensione(object sender, EventArgs e)
        {
            // Passes on the button as sender together with its EventArgs, unchanged, to every
            // handler the owner added.
            creazioneRecensione.Invoke(sender, e);
        }
    }
}

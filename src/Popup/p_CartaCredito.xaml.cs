/*
 * Shows a credit-card payment popup for a purchasable item, displaying its price and collecting
 * the card number, expiry month and year, and CVC. On submit it checks the fields are filled,
 * shows a loading indicator and sends the card data to the purchase call that matches the item's
 * runtime type. If the purchase fails, it shows the error and keeps the popup open. If it
 * succeeds, it shows the ticket notice, raises purchaseCompleted, then closes the popup and hides
 * the indicator.
 */
using System;
using Hangover.Model;
using Hangover.PersistanceStorage;
using Hangover.SistemaPagamenti;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_CartaCredito : PopupPage
    {
        /// <summary>
        /// The item being paid for; its runtime type, PrezzoEvento or BigliettoSpeciale, decides
        /// which purchase call generaRichiestaPagamento makes.
        /// </summary>
        private abstract_Acquistabile acquistabile;

        /// <summary>
        /// Raised after a successful purchase, before the popup is closed.
        /// </summary>
        public event EventHandler purchaseCompleted;

        public p_CartaCredito(abstract_Acquistabile acquistabile)
        {
            this.InitializeComponent();

            this.acquistabile = acquistabile;
            // The price is computed once here against the current app instance and is not
            // refreshed while the popup is open.
            this.mostraPrezzo(this.acquistabile.getPrezzo(App.getCorrente()));
            this.mostraDatiTest();
        }

        private void mostraDatiTest() {
            // Only in development mode, fills the form with fixed values so it can be submitted
            // without typing.
            if (App.DEVELOPMENT)
            {
                this.entry_carta.Text = "4242424242424242";
                this.entry_cvc.Text = "123";
                this.entry_month.Text = "6";
                this.entry_year.Text = "20";
            }
        }

        //END STARTUP METHODS
        private void mostraPrezzo(double prezzo)
        {
            // With a price of 12.5 the label reads lbl_total, then "12.5 Euro"; ToString uses the
            // current culture, so the decimal separator can differ.
            this.totale_lbl.Text = AppResources.lbl_total + " "+ prezzo.ToString()+ " Euro";
        }

        private async void gestisciAcquisto(Object sender, EventArgs e)
        {
            await this.generaRichiestaPagamento();
        }

        private bool isRichiestaValida()
        {
            // Checks only that each field is non-empty; the number, month, year and CVC formats
            // are not validated here.
            return !string.IsNullOrEmpty(this.entry_carta.Text) &&
                    !string.IsNullOrEmpty(this.entry_month.Text) &&
                    !string.IsNullOrEmpty(this.entry_year.Text) &&
                    !string.IsNullOrEmpty(this.entry_cvc.Text);
        }
        /// <summary>
        /// Genera la richiesta di pagamento verso il tipo di oggetto selezionato
        /// </summary>
        /// <returns>The richiesta pagamento.</returns>
        private async System.Threading.Tasks.Task generaRichiestaPagamento()
        {
            // Invalid input shows an error and returns before the loading indicator appears,
            // leaving the popup open.
            if (!this.isRichiestaValida())
            {
                await App.mostraErrore(AppResources.error_no_selection);
            }
            else
            {

                await App.mostraIndicatoreCaricamento();


                // The two type checks are independent, so an item of neither type makes no
                // purchase and falls through to closing the popup.
                if (this.acquistabile as PrezzoEvento != null)
                {
                    PersistanceStorage.PersistanceStorage.uploadTicketWrapper response = (await App.getCorrente().acquistaPrevendita(this.acquistabile as PrezzoEvento, new SistemaPagamenti.Pagamento.cardWrapper()
                    {
                        number = this.entry_carta.Text,
                        exp_month = this.entry_month.Text,
                        exp_year = this.entry_year.Text,
                        cvc = this.entry_cvc.Text
                    }));

                   

                    // On failure it shows the server message, hides the indicator and returns
                    // early, so the popup stays open for another attempt.
                    if (!response.isSuccessFull())
                    {
                        await App.mostraErrore(response.message);
                        await App.dismissLoandingIndicator();
                        return;
                    }

                    App.menu.mostraAvvisoBiglietto();
                    this.purchaseCompleted.Invoke(this, new EventArgs());
                }

                // Same flow as for PrezzoEvento, but through acquistaBigliettoSpeciale.
                if (this.acquistabile as BigliettoSpeciale != null)
                {
                    PersistanceStorage.PersistanceStorage.uploadTicketWrapper response = (await App.getCorrente().acquistaBigliettoSpeciale(this.acquistabile as BigliettoSpeciale, new SistemaPagamenti.Pagamento.cardWrapper()
                    {
                        number = this.entry_carta.Text,
                        exp_month = this.entry_month.Text,
                        exp_year = this.entry_year.Text,
                        cvc = this.entry_cvc.Text
                    }));
                    if (!response.isSuccessFull())
                    {
                        await App.mostraErrore(response.message);
                        await App.dismissLoandingIndicator();
                        return;
                    }
                    App.menu.mostraAvvisoBiglietto();
                    this.purchaseCompleted.Invoke(this, new EventArgs());
                }

                // Reached after a successful purchase, or when no type matched; the popup is
                // closed before the indicator is hidden.
                await this.chiudiPopup();
                await App.dismissLoandingIndicator();
            }
        }


        //GESTIONE POPUP

        private async void gestisciChiusuraPopup(Object sender, EventArgs e)
        {
            await this.chiudiPopup();
        }

        private async System.Threading.Tasks.Task chiudiPopup()
        {
            // Removes the topmost popup from the Rg.Plugins.Popup navigation stack.
            await this.Navigation.PopPopupAsync();
        }
    }
}

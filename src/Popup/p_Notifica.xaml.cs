using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Popup
{
    /// <summary>
    /// Impaginazione della notifica locale
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class p_Notifica : PopupPage
    {
        private readonly double TIME_ON_SCREEN = 4; //in secondi

        /// <summary>
        /// Page della notifica in un PopUp, la mostra con animazione e
        /// se tocchi la notifica ne mostra il contenuto
        /// </summary>
        public p_Notifica(Model.Notifica da_visualizzare)
        {
            InitializeComponent();

	        //prepara il layout per le diverse piattaforme
            impostaInterfaccia();

	        //popola la notifica visualizzata
            popolaNotifica(da_visualizzare);

            //suono notifica
            suonoNotifica();

            //chiudiamo dopo X secondi
            Device.StartTimer(TimeSpan.FromSeconds(TIME_ON_SCREEN), delegate
            {
                try
                {
                    // Only this notification is closed: not when a tap has closed it already, nor
                    // when another popup is above it.
                    if (PopupNavigation.Instance.PopupStack.LastOrDefault() == this)
                        Navigation.PopPopupAsync(true);
                }
                catch(Exception) { }

                return false;
            });

            //se la notifica viene cliccata ne mostra il contenuto
            layout.GestureRecognizers.Add(new TapGestureRecognizer(async (obj) =>
            {
                await gestisciVisualizzazioneNotifica(da_visualizzare);
            }));
        }

        //imposta il margine in base alla piattaforma
        private void impostaInterfaccia()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                layout.Margin = new Thickness(0, -20, 0, 0);
            }
            else
            {
                //ios
                layout.Margin = new Thickness(0, -20, 0, 0);
            }
        }


        //riempie la notifica con le info della notifica
        private void popolaNotifica(Model.Notifica input)
        {
            _title_notifica.Text = input.titolo;
            _text_notifica.Text = input.testo;
            _notification_image.Source = input.url_img;
        }

        //mostra il contenuto della notifica e chiude la popup
        private async Task gestisciVisualizzazioneNotifica(Model.Notifica input)
        {
            await input.mostraContenutoNotifica();

            //rimuove la popup
            try
            {
                await Navigation.PopPopupAsync(true);
            }
            catch (Exception) { }

        }

        private void suonoNotifica()
        {
        }
    }
}

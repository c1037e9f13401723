using Hangover.Sistema;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Hangover.Facebook;
using static Hangover.Sistema.Sistema;
using Rg.Plugins.Popup.Extensions;
using Hangover.Model;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_Registrazione_pg4 : Pagine.cp_Registrazione.paginaRegistrazione
    {
        //---------------
        //  VARIABILI
        //---------------
        public Utente in_costruzione; // Utente in fase di registrazione
        /// <summary>
        /// Static, so acceptance is shared by every instance of this page and survives a new
        /// instance for the whole app process.
        /// </summary>
        static bool termini_accettati;

        //--------------------
        //  COSTRUTTORE PAGINA
        //--------------------
        public view_Registrazione_pg4(Utente input, Pagine.cp_Registrazione rg)
        {
            InitializeComponent();
            in_costruzione = input;
            aggiustaInterfaccia();
        }

        //costruttore di sistema
        public view_Registrazione_pg4()
        {
            InitializeComponent();
            aggiustaInterfaccia();
        }

        //--------------
        //  LOGICA
        //--------------

        //La gestione interfaccia ,come la variazione delle dimensioni dei button etc
        private void aggiustaInterfaccia()
        {
            //Diversificazioni di codice per i device rilavati
            //Il widget android smartphone
            if (Device.RuntimePlatform == Device.Android)
            {
                // Negative left margin pulls the terms link toward the preceding "Accetto i"
                // button on Android.
                show_termini.Margin = new Thickness(-10, 0, 0, 0);
                //Varia le dimensioni di alcuni button
                camera_btn.HeightRequest = 40;
                camera_btn.Margin = new Thickness(0, 10, 0, 0);
                facebook_btn.HeightRequest = 40;
                facebook_btn.Margin = new Thickness(0);
                libreria_btn.HeightRequest = 40;
                libreria_btn.Margin = new Thickness(0);

                //Varia dimensioni del widget contenitore dell'ultimo button
                // e dell'ultima label
                stack_termini.HeightRequest = 40;
                // Negative spacing pulls the "Accetto i" text, the terms link and the tick closer
                // together on Android.
                stack_termini.Spacing = -10;
                btn_termini.WidthRequest = 40;
            }

            // The Facebook button is shown only when a session is active and the requested data
            // was granted; otherwise the photo can come only from camera or gallery.
            if(!(Hangover.Facebook.Facebook.Instance.isFacebookSessionActive() && Hangover.Facebook.Facebook.requestedDataGranted))
            {
                facebook_btn.IsVisible = false;
            }
        }

        //Accetto i Termini e condizioni
        private void accettaTerminiCondizioni(object sender, EventArgs e)
        {
            // Acceptance is one-way: tapping again keeps it true, and nothing on this page sets it
            // back to false.
            termini_accettati = true;
            btn_termini.Image = "Tick.png";
        }

        //Mostro i termini
        private void mostraTerminiCondizioni(object sender, EventArgs e)
        {
            // Not awaited: the handler returns while the popup is still opening.
            Navigation.PushPopupAsync(new Popup.p_TerminiCondizioni(), true);
        }

        //----------------
        //  EVENTI INPUT
        //----------------

        //imposto la foto del utente attraverso la fotocamera
        private async void apri_fotocamera(object sender, EventArgs e)
        {
            cameraWrapper result = await Sistema.Sistema.Instance.apriFotocameraAsync("img_profilo");

            if (result.isSuccessFull())
            {
                in_costruzione.immagine = result.file;

                // The factory calls GetStream again on every load, so the image is read from the
                // stored file each time the source is resolved.
                profile_pic.Source =
                    ImageSource.FromStream(() => { return in_costruzione.immagine.GetStream(); });
            }
            else
            {
                // On failure the previous photo and source stay as they were.
                await Hangover.App.mostraErrore(result.message);
            }
        }

        //seleziono foto dalla galleria
        private async void apri_libreria(object sender, EventArgs e)
        {
            cameraWrapper result = await Sistema.Sistema.Instance.apriGalleriaAsync();

            if (result.isSuccessFull())
            {
                in_costruzione.immagine = result.file;

                profile_pic.Source =
                    ImageSource.FromStream(() => { return in_costruzione.immagine.GetStream(); });
            }
            else
            {
                await Hangover.App.mostraErrore(result.message);
            }
        }

        //--------------
        //--------------
        //  OVERRIDE
        //--------------
        //--------------

        public override validityWrapper areInformationValid()
        {
            //if sono valide
            if (termini_accettati)
            {
                // Validity depends only on the terms; a missing photo is checked in
                // isRegistrazionePossibile instead.
                return new validityWrapper { isValid = true, reason = "ok!" };
            }
            //se no
            else
            {
                return new validityWrapper { isValid = false, reason = "Devi accettare i termini e le condizioni." };
            }
        }

        //--------------
        //--------------
        //  FACEBOOK
        //--------------
        //--------------

        //restituisce la foto di profilo di facebook dell'utente
        private async void facebook(object sender, EventArgs e)
        {
            Facebook.Facebook.immageWrapper wrapper = await Hangover.Facebook.Facebook.Instance.ottieniFotoProfiloUtenteAsync();

            //se c'è stato un errore della sessione fb sciaolo ed esco
            if (!wrapper.isSuccessFull())
            {
                await App.mostraErrore(wrapper.message);
                return;
            }

            //Se il codice di facebook funziona
            in_costruzione.url_immagine = wrapper.userImmage;
            profile_pic.Source = wrapper.userImmage;
            return;
        }

        //-----------------------
        //-----------------------
        //  REGISTRAZIONE
        //-----------------------
        //-----------------------

        //Testa se la registrazione puo' essere fatta
        public bool isRegistrazionePossibile()
        {
            // Both checks always run, so the user can get two warnings in a row.
            bool result = true;

            //se i terimini sono stati accetati
            if (!termini_accettati)
            {
                App.mostraAvviso("Devi accettare i Termini e condizioni!");
                result = false;
            }

            //Se è stata scelta una immagine di profilo
            if (in_costruzione.immagine == null && in_costruzione.url_immagine == null)
            {
                App.mostraAvviso("Devi scegliere un immagine di profilo!");
                result = false;
            }

            return result;
        }
    }
}

using System;
using System.Threading.Tasks;
using Hangover.Abstract;
using Hangover.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.PersistanceStorage;
using Hangover.Menu;

using Rg.Plugins.Popup.Extensions;
using Hangover.View;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_Registrazione : abstract_Multipagina
    {
        /// <summary>
        /// Base for each wizard step; the wizard only moves forward when the step's
        /// areInformationValid reports isValid, and it shows reason as the error otherwise.
        /// </summary>
        public abstract class paginaRegistrazione : ContentView
        {
            //Struttura che ci dice quando una pagina di registrazione è valida
            public class validityWrapper
            {
                //L'informazione mandataci dalla suddetta pagina
                public bool isValid;
                //A cosa dobbiamo far si che sia vera
                public string reason;
                
            }
            public abstract validityWrapper areInformationValid();
        }
        //Aggiunto le informazioni di un servizio esistente se è il caso
        public bool isRegistrationFromService { get { return serviceInfo != null; } }
        /// <summary>
        /// When this is non-null the registration goes through the social service path instead of
        /// email and password; isRegistrationFromService depends on it.
        /// </summary>
        public abstract_ServiceWrapper serviceInfo;
        //Serve per il segmented control, indica la pagina corrente
        private paginaRegistrazione currentPage;

        //Il nome dell'evento ce viene generato da questa vista
        private string EVENTNAME = "utenteRegistrato";

        //Utente che andremo a registrare
        private Utente nuovo = new Utente();
        public cp_Registrazione()
        {
            InitializeComponent();
            mostraPrimaPagina();
        }

        //Costruttore per quando l'utente si registra con registrazione con social
        //network sopprimendo l'interfaccia utente e usando il servizio
        //ricevuto come input
        public cp_Registrazione(abstract_ServiceWrapper externalService)
        {
            // Set before mostraPrimaPagina so the first step receives the service info rather than
            // null.
            serviceInfo = externalService;
            InitializeComponent();
            // Prefills the new user from the external service before the first step is built, so
            // that step can show those values.
            nuovo.aggiungInformazioniFromService(externalService);
            mostraPrimaPagina();
        }

        //Funzione che si occupa della registrazione dell'utente
        public async Task registraUtente()
        {
            //Facciamo comparire un indicatore di caricamento
            await App.mostraIndicatoreCaricamento();
            // The email path needs email and password collected by the steps; the service path
            // registers through the facebook option instead.
            if (!isRegistrationFromService)
            {
                //Effettua il azione di registrazione vera e propria
                var result = await nuovo.registraAsync(nuovo.email, nuovo.password);
                //Se la registrazione non è avvenuta con successo
                if (!result.isSuccessFull())
                {
                    //Mostra il relativo errore
                    await App.mostraErrore(result.message);
                    // On failure the loading popup opened above is closed and the user stays on
                    // the last step.
                    await Navigation.PopPopupAsync();
                    return;
                }
            }
            else
            {
                var result = await nuovo.registraAsync(Utente.registrationService.facebook);
                if (!result.isSuccessFull())
                {
                    //Mostra il relativo errore
                    await App.mostraErrore(result.message);
                    await Navigation.PopPopupAsync();
                    return;
                }
            }
            try
            {

                // Closes the loading indicator and any other popups before the main menu is pushed
                // modally.
                await App.dismissAllPopup();
                // The new menu is stored in App.menu as well as pushed, so it can be reached from
                // elsewhere.
                await Navigation.PushModalAsync(App.menu = new TabbedMenu(nuovo)); 

            }
            catch (Exception e)
            {
                await App.mostraErrore(e.Message);
            }
        }

        /// <summary>
        /// Each step rebuilds the stack: the step view first, then a page_selector bound to this
        /// wizard for moving back and forward.
        /// </summary>
        private void mostraPrimaPagina()
        {
            svuotaPagina();
            currentPage = new view_Registrazione_pg1(nuovo,serviceInfo);
            stack_pagina.Children.Add(currentPage);
            stack_pagina.Children.Add(new page_selector(this));

        } 
        private void mostraSecondaPagina()
        {
            svuotaPagina();
            currentPage = new view_Registrazione_pg2(nuovo);
            stack_pagina.Children.Add(currentPage);
            stack_pagina.Children.Add(new page_selector(this));
        } 

        private void mostraTerzaPagina()
        {
            svuotaPagina();
            currentPage = new view_Registrazione_pg3(nuovo);
            stack_pagina.Children.Add(currentPage);
            stack_pagina.Children.Add(new page_selector(this));
        }

        //Funzione di avvio della registrazione
        private void avviaRegistrazione()
        {
            // Only reached when paginaCorrente is 3, so currentPage is the third step here.
            if((currentPage as view_Registrazione_pg3).isRegistrazionePossibile())
            {
                // Not awaited: the wizard returns at once and registration finishes in the
                // background, reporting its own errors.
                registraUtente();
            }
        }

        private void svuotaPagina()
        {
            try
            {
                stack_pagina.Children.Clear();
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// isChangingPage blocks a second tap while a switch is in progress; page 1 has no previous
        /// step, so nothing changes there.
        /// </summary>
        public override void decrementaPagina()
        {
            if (isChangingPage || paginaCorrente == 1) return;
            isChangingPage = true;
            svuotaPagina();
            if (paginaCorrente == 2)
            {
                paginaCorrente--;
                mostraPrimaPagina();
                isChangingPage = false;
                return;
            }
            if (paginaCorrente == 3)
            {
                paginaCorrente--;
                mostraSecondaPagina();
                isChangingPage = false;
                return;
            }

        }
        public override void incrementaPagina()
        {
            if (isChangingPage) return;
            
            // The current step must be valid before moving on or registering; its reason is shown
            // as the error.
            if (!currentPage.areInformationValid().isValid)
            {
                App.mostraErrore(currentPage.areInformationValid().reason);
                return;
            }
            isChangingPage = true;
            if (paginaCorrente == 1)
            {
                paginaCorrente++;
                svuotaPagina();
                mostraSecondaPagina();
                isChangingPage = false;
                return;
            }
            if (paginaCorrente == 2)
            {
                paginaCorrente++;
                svuotaPagina();
                mostraTerzaPagina();
                isChangingPage = false;
                return;
            }
            // The last step does not advance the counter; it starts registration instead.
            if (paginaCorrente == 3)
            {
                avviaRegistrazione();
                isChangingPage = false;
                return;
            }
        }

       
    }
}

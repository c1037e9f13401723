using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Hangover.Abstract;
using Hangover.Controller;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using Hangover.View;

namespace Hangover.Pagine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class cp_Tutorial : abstract_Multipagina
    {
        //pagina gestita totalmente a parte dal normale multipaginamento
        private view_tutorial_aggiungiLocale view_aggiungiLocale;

        /// <summary>
        /// Constructor. Inizializza i componenti, mostra la pagina degli eventi
        /// e prepara la view per l'aggiunta dei locali preferiti
        /// </summary>
        public cp_Tutorial()
        {
            // init components
            InitializeComponent();

            //mostro la pagina degli eventi
            mostraPaginaEventi();

            //inizializzo anche la view per l'aggiunta dei locali a preferito, che ha un suo gestore a parte
            view_aggiungiLocale = new view_tutorial_aggiungiLocale();
            // The list is generated once here, and the same view instance is re-added every time
            // page 8 is shown, so going back and forth keeps its state.
            view_aggiungiLocale.generaListaLocali();
        }


        /// <summary>
        /// Pulisco tutte le view dalla pagina, mi serve per evitare di fare cazzate.
        /// </summary>
        private void svuotaPagina()
        {
            // Exceptions from clearing are swallowed, so a failed clear still lets the following
            // Add calls run.
            try
            {
                stack_pagina.Children.Clear();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Handler for the "got it" button. Anonymous users close the tutorial at once; signed-in
        /// users are first sent to the favourite-venues page (page 8), and only a second press
        /// there closes the modal.
        /// </summary>
        public void gestisciChiusuraTutorial(object sender, EventArgs e)
        {
            if (App.isLoginAnonimo())
            {
                Navigation.PopModalAsync();
                return;
            }


            // Any page other than 8 jumps straight to the favourites page, skipping the remaining
            // steps; page 8 is the only state where the button closes the modal.
            if (paginaCorrente != 8)
            {
                // The flag is raised around the jump so that an incrementaPagina or
                // decrementaPagina arriving during the switch returns early instead of moving from
                // a half-updated page.
                isChangingPage = true;

                paginaCorrente = 8;
               
                mostraPaginaLocaliPreferiti();

                isChangingPage = false;
            }else
            {
                Navigation.PopModalAsync();
            }
        }


        /// <summary>
        /// Metodo per la pagina degli eventi
        /// </summary>
        public void mostraPaginaEventi()
        {
            svuotaPagina();

            // Each page is an illustrated view built from a resource text and an image name,
            // followed by a fresh page_selector bound to this page so its controls call back into
            // incrementaPagina and decrementaPagina.
            stack_pagina.Children.Add(new view_paginaTutorial(AppResources.lbl_welcome, "tutorial_eventi"));
            stack_pagina.Children.Add(new page_selector(this));
        }

        /// <summary>
        /// Metodo per la pagina del selettore delle distanze degli eventi
        /// </summary>
        public void mostraPaginaSlider()
        {
            svuotaPagina();

            stack_pagina.Children.Add(new view_paginaTutorial(AppResources.lbl_tweak_distance, "tutorial_slider"));
            stack_pagina.Children.Add(new page_selector(this));
        }

        /// <summary>
        /// Metodo per la pagina delle icone della mappa
        /// </summary>
        public void mostraPaginaIconaMappa()
        {
            svuotaPagina();

            stack_pagina.Children.Add(new view_paginaTutorial(AppResources.lbl_open_map, "tutorial_openmap"));
            stack_pagina.Children.Add(new page_selector(this));
        }

        /// <summary>
        /// Metodo per la pagina della mappa
        /// </summary>
        public void mostraPaginaMappa()
        {
            svuotaPagina();

            stack_pagina.Children.Add(new view_paginaTutorial(AppResources.lbl_discover, "tutorial_mappa"));
            stack_pagina.Children.Add(new page_selector(this));
        }

        /// <summary>
        /// Metodo per la pagina della prenotazione
        /// </summary>
        public void mostraPaginaPrenotazione()
        {
            svuotaPagina();

            stack_pagina.Children.Add(new view_paginaTutorial(AppResources.lbl_discover_event, "tutorial_prenotazione"));
            stack_pagina.Children.Add(new page_selector(this));
        }

        /// <summary>
        /// Metodo per la pagina delle notizie e dei biglietti
        /// </summary>
        public void mostraPaginaNotizieBiglietti()
        {
            svuotaPagina();

            stack_pagina.Children.Add(new view_paginaTutorial(AppResources.lbl_tickets_organized, "tutorial_biglietti"));
            stack_pagina.Children.Add(new page_selector(this));
        }

        /// <summary>
        /// Metodo per la pagina del profilo
        /// </summary>
        public void mostraPaginaProfilo()
        {
            svuotaPagina();

            stack_pagina.Children.Add(new view_paginaTutorial(AppResources.lbl_show_you, "tutorial_profilo"));
            stack_pagina.Children.Add(new page_selector(this));
        }

        /// <summary>
        /// Metodo per la pagina dei locali preferiti
        /// </summary>
        public void mostraPaginaLocaliPreferiti()
        {
            svuotaPagina();

            // The page_selector is placed after the favourites view, in the same order as on the
            // other pages.
            stack_pagina.Children.Add(view_aggiungiLocale);
            stack_pagina.Children.Add(new page_selector(this));
        }


        /// <summary>
        /// Metodo per l'incremento di pagina. Anche questo è personalizzato per la pagina corrente
        /// </summary>
        public override void incrementaPagina()
        {
            // Re-entrancy guard: a second tap while a change is in progress is ignored. Every
            // branch resets the flag, otherwise navigation would stay locked.
            if (isChangingPage)
            {
                return;
            }
            isChangingPage = true;

            // Pages are numbered 1 to 8; each branch advances the counter before showing the
            // matching page, so paginaCorrente always names the page currently on screen.
            if (paginaCorrente == 1)
            {
                paginaCorrente++;
                svuotaPagina();

                mostraPaginaSlider();
                isChangingPage = false;
            }
            else if (paginaCorrente == 2)
            {
                paginaCorrente++;
                svuotaPagina();

                mostraPaginaIconaMappa();
                isChangingPage = false;
            }
            else if (paginaCorrente == 3)
            {
                paginaCorrente++;
                svuotaPagina();

                mostraPaginaMappa();
                isChangingPage = false;
            }
            else if (paginaCorrente == 4)
            {
                paginaCorrente++;
                svuotaPagina();

                mostraPaginaPrenotazione();
                isChangingPage = false;
            }
            else if (paginaCorrente == 5)
            {
                paginaCorrente++;
                // Unlike pages 1-4, there is no explicit clear here because every mostraPagina
                // method already empties stack_pagina first.
                mostraPaginaNotizieBiglietti();
                isChangingPage = false;

            }
            else if (paginaCorrente == 6)
            {
                paginaCorrente++;
                mostraPaginaProfilo();
                isChangingPage = false;
            }
            else if (paginaCorrente == 7)
            {
                paginaCorrente++;
                mostraPaginaLocaliPreferiti();
                isChangingPage = false;
            }
            else if (paginaCorrente == 8)
            {
                // The flag is reset before PopModalAsync, which is not awaited, so the page does
                // not stay locked if the pop completes later.
                isChangingPage = false;

                Navigation.PopModalAsync();
              
            }
        }

        /// <summary>
        /// Metodo per il decremento di pagina. Questo e' completamente personalizzato per questa pagina. 
        /// </summary>
        public override void decrementaPagina()
        {
            // Page 1 has no previous page, so nothing changes there.
            if (isChangingPage || paginaCorrente == 1)
            {
                return;
            }
            isChangingPage = true;

            svuotaPagina();

            // Mirrors incrementaPagina: the counter is decremented first, then the previous page
            // is shown.
            if (paginaCorrente == 2)
            {
                paginaCorrente--;
                mostraPaginaEventi();
                isChangingPage = false;
            }
            else if (paginaCorrente == 3)
            {
                paginaCorrente--;
                mostraPaginaSlider();
                isChangingPage = false;
            }
            else if (paginaCorrente == 4)
            {
                paginaCorrente--;
                mostraPaginaIconaMappa();
                isChangingPage = false;
            }
            else if (paginaCorrente == 5)
            {
                paginaCorrente--;
                mostraPaginaMappa();
                isChangingPage = false;
            }
            else if (paginaCorrente == 6)
            {
                paginaCorrente--;
                mostraPaginaPrenotazione();
                isChangingPage = false;
            }
            else if (paginaCorrente == 7)
            {
                paginaCorrente--;
                mostraPaginaNotizieBiglietti();
                isChangingPage = false;
            }
            else if (paginaCorrente == 8)
            {
                paginaCorrente--;
                mostraPaginaProfilo();
                isChangingPage = false;
            }
        }

    }
}

/*
 * Shows another user's profile to the logged-in user and lets them block, unblock, befriend or
 * accept that user. The constructor stores the profile, fills the header, then starts the
 * friend-button and counters loading without awaiting them, and records a visit whose result is
 * also not awaited. Both loaders and the handlers read _corrente, and the logged-in user comes
 * from App.getCorrente(). Page_layout is edited by position: its last child is treated as the
 * loading indicator, and the block notice lives at index 0.
 */
using FFImageLoading.Transformations;
using Hangover.Factory;
using Hangover.Model;
using Hangover.PersistanceStorage;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.Pagine
{
    public partial class cp_ProfiloAltroUtente : ContentPage
    {
        /// <summary>
        /// The profile being viewed, distinct from the logged-in user returned by
        /// App.getCorrente().
        /// </summary>
        Utente _corrente;
        public cp_ProfiloAltroUtente(Utente utente)
        {
            InitializeComponent();
            Title = utente.Nome + " " + utente.Cognome;
            _corrente = utente;
            // _corrente must be assigned before this call, because the async helpers it starts
            // read the field rather than the parameter.
            mostraInformazioniUtente(utente);
            utente.aggiungiVisitaUtenteAsync(App.getCorrente());
        }
        //metodo per mostrare le informazioni dell'utente
        private void mostraInformazioniUtente(Utente user)
        {
            //immagini
            img_copertina.Source = immagineProfilo.Source = user.url_immagine;
            // The block notice and the "Sblocca" label only mirror the stored block state;
            // gestisciBlocco decides by asking isUserBloccato again, not by reading the label.
            if (App.getCorrente().isUserBloccato(user))
            {
                mostraAvvisoBloccato();
                blocca_btn.Text = "Sblocca";
            }

            //tap su immagine -> anteprima 
            TapGestureRecognizer tap = new TapGestureRecognizer();
            // The handler captures user, so the preview opens the image shown when the page was
            // built.
            tap.Tapped += async (s, e) =>
            {
                await Navigation.PushAsync(new cp_AnteprimaFoto(user.url_immagine));
            };
            immagineProfilo.GestureRecognizers.Add(tap);
            //nome
            nome_lbl.Text = user.getNomeCompleto;

            //citta 
            citta_lbl.Text = user.Citta;

            //gestione stato amicizia
            gestisciFunzionePulsanteAmiciziaAsync();

            //contatori ed eventi dell'utente
            mostraAltreInformazioniUtenteAsync();
        }
        private async System.Threading.Tasks.Task mostraAltreInformazioniUtenteAsync()
        {
            // A private profile, or one whose block list holds the viewer's ID, only gets the
            // notice, in place of the loading indicator.
            if (_corrente.Privacy || _corrente.k_bloccati.Contains(App.getCorrente().ID))
            {
                // The loading indicator is removed on every path before returning, and the notice
                // is then appended in the space it left.
                page_layout.Children.RemoveAt(page_layout.Children.Count - 1);
                mostraAvvisoPrivacy();
                return;
            }
            // The awaited call fills _corrente's related data before the factory below reads it to
            // build the counters and events.
            Abstract.abstract_Nodo.relationshipWrapper risultato = await _corrente.getInformazioniFromNodiAsync();
            //rimuovo indicatore di caricamento
            page_layout.Children.RemoveAt(page_layout.Children.Count - 1);
            // On a failure its error is shown and no counters or events are built.
            if (!risultato.isSuccessFull())
            {
                await App.mostraErrore(risultato.message);
                return;
            }
            //aggiungo contatori utente 
            this.page_layout.Children.Add(factory_ProfiloUtente.Instance.generaContatori(_corrente));

            // Event stacks are appended after the counters, in the order the factory yields them.
            foreach (var stack in factory_ProfiloUtente.Instance.generaStackEventi(_corrente))
            {
                page_layout.Children.Add(stack);
            }
        }
        //gestisci pulsante amicizia
        private async System.Threading.Tasks.Task gestisciFunzionePulsanteAmiciziaAsync()
        {

            //se sono anonimo pulsante modificato in registrati
            if (App.isLoginAnonimo())
            {
                // An anonymous login skips every friendship lookup.
                friend_btn.Text = "Registrati!";
            }
            else if (App.getCorrente().amici.Contains(_corrente) || _corrente.k_amici.Contains(App.getCorrente().ID))
            {
                // Local checks in both directions (the viewer's friend list or the profile's
                // friend IDs) avoid a storage query when the users are already friends.
                friend_btn.Text = "Amici";
            }
            else
            {
                // The viewer's ID is passed first and the profile's ID second, so "inviata" and
                // "ricevuta" are read from the viewer's side.
                var tmp_statoAmicizia = await PersistanceStorage.PersistanceStorage.Instance.getStatoAmiciziaUtentiAsync(App.getCorrente().ID, _corrente.ID);
                if (!tmp_statoAmicizia.isSuccessFull())
                {
                    // On failure the button keeps the text and enabled state it already had.
                    await App.mostraErrore(tmp_statoAmicizia.message);
                    return;
                }
                if (tmp_statoAmicizia.getEnum() == Enum.enum_statoAmicizia.accettata)
                {
                    // Only the "ricevuta" and fallback branches set IsEnabled; "accettata" and
                    // "inviata" leave it as it was.
                    friend_btn.Text = "Amici";
                }
                else if (tmp_statoAmicizia.getEnum() == Enum.enum_statoAmicizia.inviata)
                {
                    friend_btn.Text = "Inviata";
                }
                else if (tmp_statoAmicizia.getEnum() == Enum.enum_statoAmicizia.ricevuta)
                {
                    // The other user sent the request, so the button offers acceptance and must be
                    // enabled.
                    friend_btn.Text = "Accetta";
                    friend_btn.IsEnabled = true;
                }
                else
                {
                    friend_btn.Text = "Aggiungi";
                    friend_btn.IsEnabled = true;
                }

            }
        }
        //gestisco blocco
        private async void gestisciBlocco(object sender, EventArgs e)
        {
            // The current block state selects the action, and the notice and label change only
            // when the call succeeds.
            if (App.getCorrente().isUserBloccato(_corrente))
            {
                //noto che e' bloccato 
                var tmp_statoSblocco = await App.getCorrente().sbloccaUtenteAsync(_corrente);
                if (tmp_statoSblocco.isSuccessFull())
                {
                    // This relies on mostraAvvisoBloccato having placed the notice at index 0.
                    rimuoviAvvisoBloccato();
                    blocca_btn.Text = "Blocca";
                }
                else
                {
                    await App.mostraErrore(tmp_statoSblocco.message);
                }
            }
            else
            {
                var tmp_statoBlocco = await App.getCorrente().bloccaUtenteAsync(_corrente);
                if (tmp_statoBlocco.isSuccessFull())
                {
                    mostraAvvisoBloccato();
                    blocca_btn.Text = "Sblocca";
                }
                else
                {
                    await App.mostraErrore(tmp_statoBlocco.message);
                }
            }

        }
        //gestisci amicizia
        private async void gestisciAmicizia(object sender, EventArgs e)
        {
            // The button text acts as the friendship state: "Inviata" does nothing, "Accetta"
            // accepts, and any other text sends a new request.
            string operazione = ((Button)sender).Text;
            if (operazione == "Inviata")
            {
                return;
            }
            if (operazione == "Accetta")
            {
                //accetto amicizia 
                friend_btn.IsEnabled = false;
                // While the accept call runs, the button is disabled and reads "Invio...", so it
                // cannot be tapped again.
                this.friend_btn.Text = "Invio...";
                var tmp_statoAccettato = await _corrente.setAmiciziaUtentiAsync(App.getCorrente());
                if (tmp_statoAccettato.isSuccessFull())
                {
                    friend_btn.IsEnabled = false;
                    friend_btn.Text = "Amici";
                }
                else
                {
                    await App.mostraErrore(tmp_statoAccettato.message);
                    friend_btn.IsEnabled = true;
                    // On failure the button is restored to its pre-tap state so the user can
                    // retry.
                    friend_btn.Text = "Accetta";
                }
                return;
            }
            //gestisco richieste
            var tmp_statoAmicizia = await _corrente.inviaRichiestaAmiciziaAsync(App.getCorrente());
            // After a request is sent, the button is disabled and reads "Inviata"; on failure its
            // text and state are left as they were.
            if (tmp_statoAmicizia.isSuccessFull())
            {
                friend_btn.IsEnabled = false;
                friend_btn.Text = "Inviata";
            }
            else
            {
                await App.mostraErrore(tmp_statoAmicizia.message);
            }

        }

        //mostra avviso
        public void mostraAvvisoPrivacy()
        {
            // Appended at the end of page_layout, where the counters and events would otherwise
            // go.
            var stackBlocco = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.White,
                Margin = new Thickness(10, 10, 10, 10),
                HeightRequest = 40,
                Padding = 0,
                Children =
                {
                    new Label
                    {
                        Text = "Non puoi vedere altro di questo utente.",
                        BackgroundColor = Color.Transparent,
                        TextColor=Color.Gray,
                        FontAttributes=FontAttributes.Bold
                    }
                }
            };
            page_layout.Children.Add(stackBlocco);
        }
        public void mostraAvvisoBloccato()
        {
            var stackBlocco = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Red,
                HeightRequest = 40,
                AutomationId = "a",
                Padding = 10,     
                Children =
                {
                    new Label
                    {
                        Text = "Hai bloccato questo utente.",
                        BackgroundColor = Color.Transparent,
                        TextColor=Color.White,
                        FontAttributes=FontAttributes.Bold
                    }
                }
            };

            // Inserted at index 0 so it sits above the rest of the page and rimuoviAvvisoBloccato
            // can find it there.
            page_layout.Children.Insert(0, stackBlocco);
        }
        public void rimuoviAvvisoBloccato()
        {
            try
            {
                // Any exception from this removal, such as an empty layout, is caught and ignored,
                // so the call then does nothing.
                page_layout.Children.RemoveAt(0);
            }
            catch (Exception)
            {

            }

        }

    }

}

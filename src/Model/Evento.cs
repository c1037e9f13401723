/*
 * Models one event for the app's views. wrapperEvento.generaOggetto builds an Evento from its
 * stored record, keeping people only as ID key lists, both on the event and on each price and
 * special ticket. getInformazioniFromNodiAsync later turns those keys into Utente objects in one
 * batch and loads the linked Locale. The display properties and checks (price text, description,
 * distance, review button, map pin, sold-out state) read this loaded state and compare Unix
 * timestamps against InizioEvento and FineEvento. aggiungiVisitaEventoAsync is the one method that
 * writes to storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Hangover.Abstract;
using Hangover.Converter;
using Hangover.PersistanceStorage;
using Hangover.Sistema;
using Hangover.View;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Hangover.Model
{
    /// <summary>
    /// Position, ID and image URL live in the base type, since the wrapper sets latitude,
    /// longitude, ID and url_immagine there. CompareTo orders events by start time.
    /// </summary>
    public class Evento : abstract_NodoPosizione, IComparable<Evento>
    {

        /// <summary>
        /// Result of getTestoButtoneRecensione. canWriteReview stays false unless every review
        /// check passes.
        /// </summary>
        public class reviewWrapper
        {
            public String buttonText;
            public Boolean canWriteReview;
        }

        /// <summary>
        /// Genre labels shared by every instance.
        /// </summary>
        public static List<string> GENERI = new List<string>()
        {
        "Misto","Pop","Commerciale","Techno","Elettronica","Hip Hop","Latina","Lounge","Indie","Techno","Trap","House","Raggaeton","Rock","Jazz"
        };

        /// <summary>
        /// Bounds of a review vote, from MINIMOVOTO 1 to MASSIMOVOTO 5.
        /// </summary>
        public static Double MASSIMOVOTO = 5;
        public static Double MINIMOVOTO = 1;

        /// <summary>
        /// Defaults to "1.0"; generaOggetto does not copy a version, so loaded events keep this
        /// value.
        /// </summary>
        [JsonProperty("versione")]
        public String versione { get; set; } = "1.0";


        [JsonProperty("SoldOut")]
        public Boolean SoldOut { get; set; }

        [JsonProperty("Artista")]
        public String Artista { get; set; }


        [JsonProperty("Descrizione")]
        public String Descrizione { get; set; }


        /// <summary>
        /// Compared against "Nazionale" and "Regionale" by calcolaComparazioneTop and
        /// calcolaIconaTop, which call Equals on it and so need it non-null.
        /// </summary>
        [JsonProperty("EventoTop")]
        public String EventoTop { get; set; }


        /// <summary>
        /// Unix timestamp, turned into a DateTime by dataFineEvento; isFinito compares against it.
        /// </summary>
        [JsonProperty("FineEvento")]
        public Int64 FineEvento { get; set; }


        [JsonProperty("Genere")]
        public String Genere { get; set; }


        /// <summary>
        /// Unix timestamp of the start, used by isIniziato, isOggi, CompareTo and as part of
        /// equality when there is no ID.
        /// </summary>
        [JsonProperty("InizioEvento")]
        public Int64 InizioEvento { get; set; }


        [JsonProperty("Locale")]
        public String Locale { get; set; }


        [JsonProperty("NomeEvento")]
        public String NomeEvento { get; set; }


        /// <summary>
        /// Presale capacity; isSoldOut compares the number of purchases across all price entries
        /// against it.
        /// </summary>
        [JsonProperty("NumeroPrevendite")]
        public int NumeroPrevendite { get; set; }


        [JsonProperty("NumeroTavoli")]
        public int NumeroTavoli { get; set; }

        /// <summary>
        /// Any nonzero value keeps isSoldOut from deciding on counts, leaving the SoldOut flag to
        /// decide.
        /// </summary>
        [JsonProperty("NumeroLista")]
        public int NumeroLista { get; set; }


        [JsonProperty("DescrizioneTavolo")]
        public string DescrizioneTavolo { get; set; }

        /// <summary>
        /// Flat price, used by isGratuito and getPrezzo only when there are no price entries in
        /// prezzi.
        /// </summary>
        [JsonProperty("Prezzo")]
        public double Prezzo { get; set; }


        [JsonProperty("PrezzoTavolo")]
        public Double PrezzoTavolo { get; set; }

        [JsonProperty("Saldato")]
        public Boolean Saldato { get; set; }


        [JsonProperty("Tipo")]
        public String Tipo { get; set; }


        [JsonProperty("Restrizioni")]
        public Boolean Restrizioni { get; set; }


        [JsonProperty("Eta")]
        public int Eta { get; set; }


        [JsonProperty("DescrizioneRestrizioni")]
        public String Descrizione_restrizioni { get; set; }


        /// <summary>
        /// Not part of partecipantiTot, which sums the four other counters.
        /// </summary>
        [JsonProperty("nPartecipanti")]
        public int nPartecipanti { get; set; }

        [JsonProperty("nLista")]
        public int nLista { get; set; }


        [JsonProperty("nPrevendita")]

        public int nPrevendita { get; set; }

        [JsonProperty("nHangover")]
        public int nHangover { get; set; }

        [JsonProperty("nTavoli")]
        public int nTavoli { get; set; }


        [JsonProperty("nTavoliPrenotati")]
        public int nTavoliPrenotati { get; set; }


        [JsonProperty("NomeLocale")]
        public String NomeLocale { get; set; }

        [JsonProperty("Abilitato")]
        public Boolean Abilitato { get; set; }






        /// <summary>
        /// Average rating, where 0 means no reviews as getMedia reads it. It is set through
        /// setMediaFromWrapper.
        /// </summary>
        [JsonProperty("media")]
        public double media;

        /// <summary>
        /// A non-empty value turns on the bonus icon, outline color and description section.
        /// </summary>
        [JsonProperty("bonusHangover")]
        public string bonusHangover;


        [JsonProperty("IDPadreSchedulato")]
        public string IDPadreSchedulato;
        


        /// <summary>
        /// A set, so duplicate tickets collapse by BigliettoSpeciale equality. Index-based
        /// navigation works on list copies from getListaBiglietti.
        /// </summary>
        [JsonProperty("bigliettiSpeciali")]
        public HashSet<BigliettoSpeciale> bigliettiSpeciali { get; set; } = new HashSet<BigliettoSpeciale>();

        [JsonProperty("visualizzatori")]
        public List<Utente> visualizzatori = new List<Utente>();


        [JsonProperty("utentiLista")]
        public List<Utente> utentiLista = new List<Utente>();


        /// <summary>
        /// Price tiers. The one in force is the first whose isCorso accepts the time and current
        /// user.
        /// </summary>
        [JsonProperty("prezzi")]
        public HashSet<PrezzoEvento> prezzi { get; set; } = new HashSet<PrezzoEvento>();


        /// <summary>
        /// Filled from k_partecipanti by getInformazioniFromNodiAsync and checked by
        /// getTestoButtoneRecensione.
        /// </summary>
        [JsonProperty("partecipanti")]
        public List<Utente> partecipanti = new List<Utente>();


        [JsonProperty("recensioni")]
        public List<Recensione> recensioni = new List<Recensione>();


        /// <summary>
        /// Raw user IDs from storage. generaOggetto makes k_lista empty when absent, but
        /// k_partecipanti and k_visite can stay null.
        /// </summary>
        public List<String> k_lista;
        public List<String> k_partecipanti;


        public Dictionary<Int64, String> k_visite;


        /// <summary>
        /// generaOggetto overwrites all of these defaults, Genere included. Tipo "Nessuno" remains
        /// only for events built by other means.
        /// </summary>
        public Evento() : base()
        {
            //inizializzazione valori
            this.Genere = "";
            this.nLista = 0;
            this.nPrevendita = 0;
            this.nTavoliPrenotati = 0;
            this.nTavoli = 0;
            this.nPartecipanti = 0;
            this.Tipo = "Nessuno";
        }

        /// <summary>
        /// While true, getTestoButtoneRecensione skips its participant check, so a ticket alone is
        /// enough to review.
        /// </summary>
        public Boolean ONLY_TICKET_TO_WRITE_REVIEW = true;






        #region Implementazioni-Estensioni-Overloads-Override

        /// <summary>
        /// Computed from the current user's position each time it is read, and serialized under
        /// "distanza". It returns 0 when the position is unknown, and getDescrizioneDistanza shows
        /// that as not available.
        /// </summary>
        [JsonProperty("distanza")]
        public Double distanza
        {
            get
            {
                if (App.getCorrente().posizione != null)
                {
                    return getDistanza(App.getCorrente().posizione);
                }

                return 0;
            }

        }

        /// <summary>
        /// Example: nHangover 3, nPrevendita 10, nLista 5 and nTavoliPrenotati 2 give 20.
        /// </summary>
        [JsonProperty("partecipantiTot")]
        public int partecipantiTot
        {
            get
            {
                return nHangover + nPrevendita + nLista + nTavoliPrenotati;
            }
        }

        [JsonProperty("localeAssociato")]
        public Locale localeAssociato { get; set; }

        /// <summary>
        /// True once getInformazioniFromNodiAsync, or any caller, has set localeAssociato.
        /// </summary>
        public Boolean areDatiDisponibili()
        {
            return localeAssociato != null;
        }

        /// <summary>
        /// Gathers every user ID referenced by the event, its prices, special tickets and reviews
        /// into one list, so all users load in a single storage call. Each key list is then
        /// filtered against that result. Finally it loads the event's Locale and that Locale's own
        /// relations. Returns code "200" on success and "500" with a message when a load fails.
        /// </summary>
        public override async Task<relationshipWrapper> getInformazioniFromNodiAsync()
        {


            // May hold the same ID several times when a user appears in more than one list.
            var allKey = new List<String>();

            if (k_lista != null)
            {
                allKey.AddRange(new List<string>(k_lista));

            }
            if (k_partecipanti != null)
            {
                allKey.AddRange(new List<string>(k_partecipanti));


            }


            foreach (PrezzoEvento prezzo in prezzi)
            {
                if (prezzo.k_punti != null)
                {

                    allKey.AddRange(new List<string>(prezzo.k_punti));

                }
                if (prezzo.k_utenti != null)
                {
                    allKey.AddRange(new List<string>(prezzo.k_utenti));

                }

            }

            foreach (BigliettoSpeciale speciale in bigliettiSpeciali)
            {
                if (speciale.k_acquirenti != null)
                {

                    allKey.AddRange(new List<string>(speciale.k_acquirenti));
                }
                if (speciale.k_prenotati != null)
                {

                    allKey.AddRange(new List<string>(speciale.k_prenotati));
                }

            }



            foreach (Recensione recensione in recensioni)
            {
                allKey.Add(recensione.IDUtente);
            }






            // One batch request for all collected IDs; every assignment below filters this same
            // result.
            var responseUsers = await PersistanceStorage.PersistanceStorage.Instance.getUtentiFromIdAsync(allKey);
            // Nothing has been assigned yet, so a failure here leaves the event's user lists as
            // they were.
            if (!responseUsers.isSuccessFull())
            {
                return new relationshipWrapper()
                {
                    code = "500",
                    message = "error getting users for event " + responseUsers.message
                };
            }

            if (this.k_lista != null)
            {
                // Keeps only loaded users whose ID is in the key list, so a key with no matching
                // user is dropped.
                this.utentiLista = responseUsers.getUtenti().Where(user => this.k_lista.Contains(user.ID)).ToList();
            }
            if (this.k_partecipanti != null)
            {
                this.partecipanti = responseUsers.getUtenti().Where(user => this.k_partecipanti.Contains(user.ID)).ToList();
            }


            // Lists whose key list is null are left as they were, so acquistati and punti can
            // still be null afterwards.
            foreach (var prezzo in prezzi)
            {
                if (prezzo.k_utenti != null)
                {
                    prezzo.acquistati = responseUsers.getUtenti().Where(user => prezzo.k_utenti.Contains(user.ID)).ToList();
                }

                if (prezzo.k_punti != null)
                {
                    prezzo.punti = responseUsers.getUtenti().Where(user => prezzo.k_punti.Contains(user.ID)).ToList();
                }

            }


            foreach (var speciale in bigliettiSpeciali)
            {
                if (speciale.k_acquirenti != null)
                {
                    speciale.acquirenti = responseUsers.getUtenti().Where(user => speciale.k_acquirenti.Contains(user.ID)).ToList();
                }

                if (speciale.k_prenotati != null)
                {
                    speciale.prenotanti = responseUsers.getUtenti().Where(user => speciale.k_prenotati.Contains(user.ID)).ToList();

                }

            }

            foreach (var recensione in recensioni)
            {

                // Find returns null when no loaded user matches, so recensore can be null.
                recensione.recensore = responseUsers.getUtenti().Find(user => user.ID.Equals(recensione.IDUtente));


            }

            // The user lists are already assigned at this point, so a failure here leaves users
            // loaded but localeAssociato unset.
            var localiResponse = await PersistanceStorage.PersistanceStorage.Instance.getLocaliFromIDAsync(new List<string>() { this.Locale });
            if (!localiResponse.isSuccessFull())
            {
                return new relationshipWrapper()
                {
                    code = "500",
                    message = "error getting users for event " + localiResponse.message

                };
            }

            // Takes the first result, so indexing throws if the response holds no locale.
            this.localeAssociato = localiResponse.getLocali()[0];
            // The locale's own result is not inspected, so this method still returns 200 if that
            // load reports an error.
            await this.localeAssociato.getInformazioniFromNodiAsync();

            return new relationshipWrapper()
            {
                code = "200",
                message = "ok"
            };
        }



        /// <summary>
        /// Both methods throw NotSupportedException, so Evento cannot be passed to code that
        /// uploads or serializes through these overrides.
        /// </summary>
        public override Dictionary<String, Object> getUploadableVersion()
        {
            throw new NotSupportedException();
        }

        public override String getSerializedVersion()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Builds a map pin: title and Label are name plus price text, while subtitle and Address
        /// carry the rating text.
        /// </summary>
        public override view_PinHangover getPin()
        {
            var toRet = new view_PinHangover()
            {
                title = this.NomeEvento + " - " + getPrezzo,
                subtitle = getMedia,
                Label = this.NomeEvento + " - " + getPrezzo,
                Address = getMedia,

            };
            toRet.Position = new Position(this.latitude, this.longitude);


            // The image path gets a "drawable/" prefix off iOS, and the bonus variant is picked
            // when hasBonuHangover is true.
            if (App.isIosPlatform())
            {
                if (this.hasBonuHangover)
                {
                    toRet.icon = "map_clubBenefit.png";
                }
                else
                {
                    toRet.icon = "map_club.png";
                }
            }
            else
            {
                if (this.hasBonuHangover)
                {
                    toRet.icon = "drawable/map_clubBenefit.png";
                }
                else
                {
                    toRet.icon = "drawable/map_club.png";
                }
            }

            // Links the pin back to this event.
            toRet.padre = this;
            return toRet;
        }

        #endregion



        /// <summary>
        /// Stores the user's ID at "VisiteEventi/&lt;event ID&gt;/&lt;time&gt;", using the time
        /// from Sistema. For example, event ID "e1" at time 12345 gives "VisiteEventi/e1/12345".
        /// Users with a null ID are skipped.
        /// </summary>
        public async Task aggiungiVisitaEventoAsync(Utente input)
        {

            if (input.ID != null)
            {
                Int64 Data = await Sistema.Sistema.Instance.getDataAsync();
                var mezzoPathChiaveVisita = "VisiteEventi/" + this.ID + "/" + Data.ToString();

                await PersistanceStorage.PersistanceStorage.Instance.caricaOggettoAsync(mezzoPathChiaveVisita, input.ID);
            }
        }



        /// <summary>
        /// Maps a missing average to 0, which getMedia then shows as "no reviews".
        /// </summary>
        private void setMediaFromWrapper(Double? media)
        {
            if (media == null)
            {
                this.media = 0;
                return;
            }
            this.media = media.Value;

        }






        /// <summary>
        /// Only adds to the in-memory list; media is not recalculated.
        /// </summary>
        public void aggiungiRecensione(Recensione recensione)
        {
            this.recensioni.Add(recensione);

        }

        /// <summary>
        /// Bonus events get a fixed hex outline color and others a transparent one.
        /// </summary>
        public Color getOutlineColor
        {
            get
            {
                if (this.hasBonuHangover)
                {
                    return Color.FromHex("#FF7F00");

                }
                else
                {
                    return Color.Transparent;
                }



            }
        }

        /// <summary>
        /// Builds the long description: genre and artist, the description, then a restrictions
        /// block only when Restrizioni is set, and a bonus block when bonusHangover is non-empty.
        /// The age line and its divider appear only when Eta is nonzero. The text always ends with
        /// two newlines.
        /// </summary>
        public String getDescrizioneCompleta
        {
            get
            {
                String descCompleta = "";

                descCompleta += "Genere: " + this.Genere + "\n";
                descCompleta += AppResources.lbl_artist
                    + ": " + this.Artista + "\n";
                descCompleta += " -----------------------------\n";


                descCompleta += this.Descrizione;
                descCompleta += "\n -------------------------------- \n";

                if (this.Restrizioni)
                {
                    descCompleta += "⚠";
                    descCompleta += " " + AppResources.lbl_restrictions_capital +" ";
                    descCompleta += "⚠";
                    descCompleta += "\n";
                    descCompleta += this.Descrizione_restrizioni;
                    if (Eta != 0)
                    {
                        descCompleta += "\n \n" + AppResources.lbl_age +"\n";
                        descCompleta += Eta.ToString();
                        descCompleta += "\n -------------------------------- \n";
                        descCompleta += "\n";

                    }

                }

                if (!String.IsNullOrEmpty(this.bonusHangover))
                {
                    descCompleta += "🔥";
                    descCompleta += " BONUS HANGOVER ";
                    descCompleta += "🔥";
                    descCompleta += "\n";
                    descCompleta += this.bonusHangover;
                    descCompleta += " \n -------------------------------- \n";
                }


                descCompleta += "\n";
                descCompleta += "\n";


                return descCompleta;

            }
        }

        /// <summary>
        /// The cast truncates before Recensione.getStelle, so an average of 3.8 shows as 3 stars.
        /// Exactly 0 shows the no-reviews label.
        /// </summary>
        public String getMedia
        {

            get
            {
                if(this.media == 0)
                {
                    return AppResources.lbl_no_reviews;

                }
                else { return Recensione.getStelle((int)media); }
                
            }
        }


        public Boolean hasBonuHangover
        {
            get
            {
                // An empty bonus string counts as no bonus, as getDescrizioneCompleta skips it.
                return !String.IsNullOrEmpty(this.bonusHangover);
            }
        }

        /// <summary>
        /// Total height of all review cells, summed from each review's getAltezzaCella; 0 for a
        /// null or empty list.
        /// </summary>
        public Double getAltezzaListaRecensioni()
        {
            double toRet = 0;
            if (this.recensioni == null || this.recensioni.Count == 0)
            {

                return 0;
            }

            foreach (Recensione recensione in this.recensioni)
            {
                toRet += recensione.getAltezzaCella;
            }



            return toRet;
        }

        /// <summary>
        /// Rounds to two places before adding "km", so 3.14159 becomes "3.14km". ToString uses the
        /// current culture, so the decimal separator may be a comma.
        /// </summary>
        public String getDescrizioneDistanza()
        {
            if (this.distanza != 0)
            {
                return (Math.Round(this.distanza, 2)).ToString() + "km";
            }
            else
            {
                return AppResources.lbl_not_available;
            }

        }


        /// <summary>
        /// Property wrapper around getDescrizioneDistanza.
        /// </summary>
        public string Distanza
        {
            get { return getDescrizioneDistanza(); }
        }



        /// <summary>
        /// Always false.
        /// </summary>
        public Boolean shouldDisplayAd

        {
            get
            {
                return false;
            }


        }

        /// <summary>
        /// Ranks events by EventoTop: "Nazionale" gives 2, "Regionale" gives 1, and anything else
        /// gives 0.
        /// </summary>
        public int calcolaComparazioneTop()
        {
            if (this.EventoTop.Equals("Nazionale"))
            {
                return 2;
            }
            else if (this.EventoTop.Equals("Regionale"))
            {
                return 1;
            }
            else return 0;
        }

        /// <summary>
        /// Unrounded distance text, unlike getDescrizioneDistanza.
        /// </summary>
        public string distanzaToString
        {
            get { return this.distanza.ToString(); }
        }

        /// <summary>
        /// Strictly later than FineEvento; at exactly FineEvento the event is not yet finished.
        /// </summary>
        public Boolean isFinito(Int64 adesso)
        {
            return (adesso > this.FineEvento);
        }

        public Boolean isIniziato(Int64 adesso)
        {
            // True only strictly after the start and not past the end.
            return adesso > this.InizioEvento && !this.isFinito(adesso);
        }

        /// <summary>
        /// Compares year, month and day of the start date only, so an event that began yesterday
        /// and is still running gives false.
        /// </summary>
        public Boolean isOggi(DateTime today)
        {
            if (dataInizioEvento.Year.Equals(today.Year))
            {
                if (dataInizioEvento.Month.Equals(today.Month))
                {
                    if (dataInizioEvento.Day.Equals(today.Day)) return true;
                }
            }

            return false;

        }

        /// <summary>
        /// Returns a copy so callers can index or change it without touching the set; the order is
        /// the set's enumeration order.
        /// </summary>
        public List<PrezzoEvento> getListaPrezzi()
        {
            var thisPrice = prezzi;
            return new List<PrezzoEvento>(thisPrice);
        }



        /// <summary>
        /// Compares each review's IDUtente with the user's ID and scans the whole list without
        /// stopping early.
        /// </summary>
        public Boolean hasUserDoneReview(Utente utente)
        {

            Boolean hasDone = false;

            foreach (Recensione recensione in recensioni)
            {
                if (recensione.IDUtente.Equals(utente.ID))
                {
                    hasDone = true;
                }

            }

            return hasDone;

        }

        /// <summary>
        /// Runs its checks in a fixed order and returns the text of the first one that fails: the
        /// event has not finished, the user has no entry, the user is not a participant (skipped
        /// while ONLY_TICKET_TO_WRITE_REVIEW is true), or the user already reviewed. Only when all
        /// pass is canWriteReview true.
        /// </summary>
        public reviewWrapper getTestoButtoneRecensione(Utente utente)
        {

            // Uses the synchronous time from Sistema.
            if (!this.isFinito(Sistema.Sistema.Instance.getData()))
            {
                return new reviewWrapper()
                {
                    buttonText = AppResources.lbl_event_still_in_progress
                };
            }



            if (!utente.hasUserIngresso(this))
            {

                return new reviewWrapper()
                {
                    buttonText = AppResources.lbl_review_no_ticket
                };

            }

            // Membership uses Utente equality on the list filled by getInformazioniFromNodiAsync.
            if (!this.partecipanti.Contains(utente) && !this.ONLY_TICKET_TO_WRITE_REVIEW)
            {
                return new reviewWrapper()
                {
                    buttonText = AppResources.lbl_review_no_partecipant
                };

            }

            if (this.hasUserDoneReview(utente))
            {

                return new reviewWrapper()
                {
                    buttonText = AppResources.lbl_one_review_per_event
                };

            }


            return new reviewWrapper()
            {

                buttonText = AppResources.lbl_write_review,
                canWriteReview = true
            };


        }



        /// <summary>
        /// Fresh list copy of the special-ticket set; the navigation methods below rebuild it on
        /// each call.
        /// </summary>
        public List<BigliettoSpeciale> getListaBiglietti()
        {
            var listBiglietti = this.bigliettiSpeciali;
            return new List<BigliettoSpeciale>(listBiglietti);


        }

        public void aggiungiUtenteLista(Utente utente)
        {
            this.utentiLista.Add(utente);
            // k_lista is set from the wrapper, empty when no list was stored. nLista is resynced
            // from the key count, not the user list.
            this.k_lista.Add(utente.ID);
            this.nLista = this.k_lista.Count;
        }

        /// <summary>
        /// Joins buyers from every price tier and special ticket, so a user with several purchases
        /// appears several times. Null lists, which occur before relations are loaded, are skipped.
        /// </summary>
        public List<Utente> getAcquistati()
        {
            var toRet = new List<Utente>();
            foreach (PrezzoEvento prezzo in prezzi)
            {
                if (prezzo.acquistati != null)
                {
                    toRet.AddRange(prezzo.acquistati);

                }
            }
            foreach (BigliettoSpeciale bigliettoSpeciale in bigliettiSpeciali)
            {
                if (bigliettoSpeciale.acquirenti != null)
                {
                    toRet.AddRange(bigliettoSpeciale.acquirenti);
                }
            }

            return toRet;

        }

        /// <summary>
        /// Returns the ticket after corrente in getListaBiglietti order. For the last ticket the
        /// index equals Count, the access throws and null is returned. If corrente is not in the
        /// set, IndexOf gives -1, so the first ticket comes back.
        /// </summary>
        public BigliettoSpeciale getProssimoBigliettoSpeciale(BigliettoSpeciale corrente)
        {
            BigliettoSpeciale toRet = null;
            if (corrente == null) return toRet;

            try
            {
                var lista = this.getListaBiglietti();
                var index = lista.IndexOf(corrente) + 1;
                toRet = lista[index];

            }
            catch (Exception)
            {

            }
            return toRet;
        }

        /// <summary>
        /// Returns the ticket before corrente. For the first ticket, or one not in the set, the
        /// index is negative, the access throws and the catch returns null.
        /// </summary>
        public BigliettoSpeciale getPrecedenteBigliettoSpeciale(BigliettoSpeciale corrente)
        {
            BigliettoSpeciale toRet = null;
            if (corrente == null) return toRet;

            try
            {
                var i = this.getListaBiglietti().IndexOf(corrente) - 1;
                toRet = this.getListaBiglietti()[i];

            }
            catch (Exception)
            {

            }
            return toRet;
        }

        /// <summary>
        /// Start time as a DateTime, through converter_DateTime.
        /// </summary>
        public DateTime dataInizioEvento
        {
            get { return converter_DateTime.UnixTimeStampToDateTime(this.InizioEvento); }
        }

        public DateTime dataFineEvento
        {
            get { return converter_DateTime.UnixTimeStampToDateTime(this.FineEvento); }
        }

        public String iconaTop
        {
            get { return calcolaIconaTop(this.EventoTop); }
        }

       
        /// <summary>
        /// Gives the top icon name for "Nazionale" or "Regionale" and null otherwise.
        /// </summary>
        public static String calcolaIconaTop(String EventoTop)
        {
            if (EventoTop.Equals("Nazionale") || EventoTop.Equals("Regionale"))
            {
                return "TOP_white.png";
            }


            return null;
        }


        /// <summary>
        /// Free means exactly one price entry with both gender prices at 0, or no entries with a
        /// flat Prezzo of 0. Two entries that are both 0 do not count as free by this rule.
        /// </summary>
        public Boolean isGratuito()
        {
            if (this.prezzi.Count == 1 && this.prezzi.First().prezzoFemmina == 0 && this.prezzi.First().prezzoMaschio == 0)
            {
                return true;
            }
            if (this.prezzi.Count == 0 && this.Prezzo == 0)
                return true;

            return false;
        }


        /// <summary>
        /// With no price entries it formats Prezzo with "N", so 12.5 becomes "12.50 Euro" with
        /// culture-dependent separators. Otherwise the text comes from the price in force.
        /// </summary>
        public String getPrezzo
        {
            get {

                if (this.isGratuito())
                {
             
                    return AppResources.lbl_free;

                }

                if (this.prezzi.Count == 0)
                {
                 
                    return this.Prezzo.ToString("N") + " Euro";
                }
                else
                {
                    return this.getDescrizionePrezzoSommario();
                }
            }
        }

        public  Boolean isSoldOut()
        {
           
            // Counts purchases over every price tier and the special tickets that report sold out.
            // Example: NumeroPrevendite 100 with 100 purchases, NumeroLista 0, and two special
            // tickets both sold out gives true.
            var countPreventiteUsate = 0;
            var countBigliettiSpecialiUsati = 0;
            foreach (PrezzoEvento prezzo in this.getListaPrezzi())
            {
                countPreventiteUsate += prezzo.acquistati.Count();

            }

            foreach (BigliettoSpeciale speciale in this.bigliettiSpeciali)
            {
                if (speciale.isSoldOut())
                    countBigliettiSpecialiUsati++;
            }

            // Counts as sold out only when the sold presale count reaches NumeroPrevendite,
            // there is no guest list (NumeroLista == 0), and every special ticket reports sold
            // out. With no prices, no special tickets and NumeroPrevendite 0 this is true.
            // Otherwise the stored SoldOut flag decides.
            if (countPreventiteUsate >= this.NumeroPrevendite && this.NumeroLista == 0 && countBigliettiSpecialiUsati == this.bigliettiSpeciali.Count)
            {
                return true;

            }

            return this.SoldOut == true;


        }


        /// <summary>
        /// Uses the device clock, DateTime.Now, not Sistema. The first price in force wins. Sesso
        /// "Maschio" selects prezzoMaschio and any other value selects prezzoFemmina. It returns
        /// "Error" when no price is in force.
        /// </summary>
        public String getDescrizionePrezzoSommario()
        {

            var t = converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now);


            foreach (PrezzoEvento p in this.prezzi)
            {
                if (p.isCorso(t, App.getCorrente()))
                {

                    if (App.getCorrente().Sesso == "Maschio")
                    {
                        double cost = p.prezzoMaschio;
                        if (cost == 0d)
                            return AppResources.lbl_free;

                        return cost.ToString() + " Euro";

                    }

                    else
                    {
                        double cost = p.prezzoFemmina;
                        if (cost == 0d)
                            return AppResources.lbl_free;

                        return cost.ToString() + " Euro";

                    }

                }

            }


            return "Error";

        }

        /// <summary>
        /// First price in force at Sistema's time, or null; unlike getPrezzoUtente it does not
        /// build a free price when the set is empty.
        /// </summary>
        public async Task<PrezzoEvento> getPrezzoUtenteAsync()
        {

            var adesso = await Sistema.Sistema.Instance.getDataAsync();

            foreach (PrezzoEvento p in this.prezzi)
            {
                if (p.isCorso(adesso, App.getCorrente()))
                {
                    return p;
                }

            }

            return null;
        }

        /// <summary>
        /// With no price entries it returns a new free PrezzoEvento built by generaPrezzoGratuito.
        /// Both gender branches return the same entry; null means no price is in force.
        /// </summary>
        public PrezzoEvento getPrezzoUtente()
        {
            var adesso = Sistema.Sistema.Instance.getData();

            if (this.prezzi.Count == 0)
            {
                PrezzoEvento p = new PrezzoEvento(this);
                p.generaPrezzoGratuito(this);

                return p;
            }

            foreach (PrezzoEvento p in this.prezzi)
            {
                if (p.isCorso(adesso, App.getCorrente()))
                {
                    if (App.getCorrente().Sesso == "Maschio")
                    {
                        return p;
                    }
                    else
                    {
                        return p;
                    }

                }

            }


            return null;
        }

        /// <summary>
        /// Payment ID of the venue owner, or null until localeAssociato is loaded.
        /// </summary>
        public String getIDPagamento()
        {
            if (this.localeAssociato != null)
            {
                return this.localeAssociato.getIDPagamentiProprietario();
            }

            return null;
        }




        /// <summary>
        /// Compares by ID when both IDs are set. Otherwise it matches on position, name and start
        /// time. Any exception, such as a null NomeEvento, gives false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            try
            {
                Boolean toRet = false;

                if (obj == null)
                {
                    return toRet;
                }
                var other = obj as Evento;


                if (other == null)
                {
                    return toRet;
                }
                // If only one side has an ID, the comparison falls through to the attribute match.
                if (other.ID != null && this.ID != null)
                {
                    return other.ID.Equals(this.ID);
                }
                Boolean stessaPosizione = other.latitude == this.latitude && other.longitude == this.longitude;
                Boolean stessoNome = other.NomeEvento.Equals(this.NomeEvento);
                Boolean stessaData = other.InizioEvento == this.InizioEvento;


                toRet = stessaPosizione && stessoNome && stessaData;

                return toRet;
            }
            catch (Exception)
            {



                return false;
            }


        }

        /// <summary>
        /// Goes by ID when set, as Equals does when both IDs are set, so the hash does not change
        /// when getInformazioniFromNodiAsync loads localeAssociato. Without an ID it uses
        /// NomeEvento and InizioEvento, which Equals then compares. Throws if NomeEvento is null.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ID != null)
            {
                return this.ID.GetHashCode();

            }

            return this.NomeEvento.GetHashCode() + this.InizioEvento.GetHashCode();

        }

        /// <summary>
        /// Orders by start time, earliest first, and treats null as equal.
        /// </summary>
        public int CompareTo(Evento other)
        {
            if (other == null)
            {
                return 0;
            }
            return (int)(this.InizioEvento - other.InizioEvento);

        }

        /// <summary>
        /// Storage path is "Evento/" followed by the ID.
        /// </summary>
        public override String getPath ()
        {
            return "Evento/" + ID;
        }

        #region wrapper


        /// <summary>
        /// Shape of the stored event record. Child collections are dictionaries keyed by the
        /// child's ID, and people are plain ID lists.
        /// </summary>
        public class wrapperEvento
        {
            public String Artista;
            public String Descrizione;


            public String Genere;



            public String EventoTop;
            public Int64 InizioEvento;
            public Int64 FineEvento;


            public String ImmagineCopertina;


            public String Locale;


            public String NomeEvento;
            public int NumeroPrevendite;
            public int NumeroLista;

            public double Prezzo;
            public Boolean Restrizioni;
            public String DescrizioneRestrizioni;
            public int Eta;


            public Boolean Saldato;

            public String Tipo;


            public int nHangover;

            public int nLista;


            public int nPartecipanti;

            public int nPrevendita;


            public int nTavoliPrenotati;
            public int nTavoli;


            public String NomeLocale;


            /// <summary>
            /// Copied into the base type's latitude and longitude.
            /// </summary>
            public Double Lat, Long;
            public Boolean Abilitato;
            public Boolean SoldOut;

            public String IDPadreSchedulato;

            public String bonusHangover;




            /// <summary>
            /// Nullable and 0 by default; null becomes 0 in setMediaFromWrapper.
            /// </summary>
            public Double? media = 0;



            public Dictionary<Int64, String> visite;

            public List<String> lista;

            public List<String> partecipanti;

            public Dictionary<String, PrezzoEvento.wrapperPrezzoEvento> prezzi;

            public Dictionary<String, BigliettoSpeciale.bigliettoSpecialeWrapper> speciali;

            public Dictionary<String, Recensione.wrapperRecensione> recensioni;


            /// <summary>
            /// Copies scalar fields into a new Evento whose ID is idEvento. Each child is built
            /// with its dictionary key as ID and a reference to the new event. User references stay
            /// as keys until getInformazioniFromNodiAsync runs.
            /// </summary>
            public Evento generaOggetto(String idEvento)
            {
                Evento toRet = new Evento();
                toRet.ID = idEvento;
                toRet.Artista = this.Artista;
                toRet.Descrizione = this.Descrizione;
                toRet.Eta = this.Eta;
                toRet.Restrizioni = this.Restrizioni;
                toRet.Descrizione_restrizioni = this.DescrizioneRestrizioni;
                toRet.EventoTop = this.EventoTop;
                toRet.FineEvento = this.FineEvento;
                toRet.InizioEvento = this.InizioEvento;
                toRet.Genere = this.Genere;
                // The cover image becomes the base type's url_immagine.
                toRet.url_immagine = this.ImmagineCopertina;
                toRet.Locale = this.Locale;
                toRet.NomeEvento = this.NomeEvento;
                toRet.NumeroPrevendite = this.NumeroPrevendite;
                toRet.NumeroLista = this.NumeroLista;
                toRet.Prezzo = this.Prezzo;
                toRet.Saldato = this.Saldato;
                toRet.Tipo = this.Tipo;
                toRet.NomeLocale = this.NomeLocale;
                toRet.longitude = this.Long;
                toRet.latitude = this.Lat;
                toRet.Abilitato = this.Abilitato;
                toRet.nHangover = this.nHangover;
                toRet.nLista = this.nLista;
                toRet.nPartecipanti = this.nPartecipanti;
                toRet.nPrevendita = this.nPrevendita;
                toRet.nTavoliPrenotati = this.nTavoliPrenotati;
                toRet.nTavoli = this.nTavoli;
                toRet.setMediaFromWrapper(this.media);

                toRet.bonusHangover = this.bonusHangover;
                toRet.SoldOut = this.SoldOut;
                toRet.IDPadreSchedulato = this.IDPadreSchedulato;


                // An absent list becomes empty so aggiungiUtenteLista can add to it; participants
                // and visits stay null when absent.
                toRet.k_lista = this.lista ?? new List<String>();
                toRet.k_visite = this.visite;
                toRet.k_partecipanti = this.partecipanti;



                if (this.prezzi != null)
                {
                    foreach (String chiavePrezzo in this.prezzi.Keys)
                    {

                        var prezzoGenerato = this.prezzi[chiavePrezzo].generaOggetto(chiavePrezzo, toRet);
                        // Added to a set, so prices equal by PrezzoEvento equality keep only one
                        // copy.
                        toRet.prezzi.Add(prezzoGenerato);

                    }
                }

                if (this.speciali != null)
                {

                    foreach (String chiaveSpeciale in this.speciali.Keys)
                    {

                        var bigliettoSpecialeGenerato = this.speciali[chiaveSpeciale].generaOggetto(chiaveSpeciale, toRet);
                        toRet.bigliettiSpeciali.Add(bigliettoSpecialeGenerato);

                    }

                }

                if (this.recensioni != null)
                {
                    foreach (String chiave in this.recensioni.Keys)
                    {

                        var recensione = this.recensioni[chiave].generateObject(chiave, toRet);
                        toRet.recensioni.Add(recensione);

                    }
                }

                return toRet;
            }
        }
        #endregion




    }
}

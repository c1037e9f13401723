/*
 * Models a club placed on the map. It keeps the stored fields, ID lists of linked users and
 * events, and the Utente and Evento objects resolved from those lists. wrapperLocale.generaOggetto
 * builds a Locale that carries only the ID lists, and getInformazioniFromNodiAsync then fills
 * chePreferiscono and eventi through PersistanceStorage. Reviews, the average vote and the
 * in-progress, scheduled and past events are all computed from eventi, which a freshly built
 * Locale holds empty. Equality and hashing use only the coordinates, and the other properties
 * format counts, labels, colours and the map pin for the views.
 */
using Hangover.Abstract;
using Hangover.Converter;
using Hangover.Factory;
using Hangover.Model;
using Hangover.PersistanceStorage;
using Hangover.Sistema;
using Hangover.View;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Hangover.Model
{
    public class Locale : abstract_NodoPosizione, IComparable<Locale>
    {
        /// <summary>
        /// Nome del locale
        /// </summary>
        [JsonProperty("Nome")]
        public string Nome { get; set; }

        [JsonProperty("Abilitato")]
        public bool Abilitato { get; set; }

        [JsonProperty("Cap")]
        public string Cap { get; set; }

        [JsonProperty("Città")]
        public string Città { get; set; }

        [JsonProperty("Descrizione")]
        public string Descrizione { get; set; }

        [JsonProperty("EmailLocale")]
        public string EmailLocale { get; set; }

        [JsonProperty("Nascosto")]
        public bool Nascosto { get; set; }

        [JsonProperty("Proprietario")]
        public string Proprietario {get; set;}

        [JsonProperty("Regione")]
        public string Regione { get; set; }

        [JsonProperty("SitoWeb")]
        public string SitoWeb { get; set; }

        [JsonProperty("Telefono")]
        public string Telefono { get; set; }

        [JsonProperty("Indirizzo")]
        public string Indirizzo { get; set; }

        [JsonProperty("PaginaFacebook")]
        public string PaginaFacebook { get; set; }

        public List<string> k_pr = new List<string>();
        /// <summary>
        /// IDs of users who favourited this club. The counters read it,
        /// getInformazioniFromNodiAsync resolves it, and generaOggetto puts an empty list here when
        /// none was stored.
        /// </summary>
        public List<string> k_preferiscono = new List<string>();
        public List<string> k_collaboratori = new List<string>();
        /// <summary>
        /// Event IDs resolved by getInformazioniFromNodiAsync, which discards returned events whose
        /// ID is not in this list.
        /// </summary>
        public List<string> k_eventi = new List<string>();

        /// <summary>
        /// This starts empty, and generaOggetto keeps it empty when no visits were stored.
        /// </summary>
        public Dictionary<long, string> visite = new Dictionary<long, string>();

        /// <summary>
        /// Owner object, private to this class. generaOggetto replaces it from the stored owner map
        /// and getIDPagamentiProprietario reads it. Until it is replaced it holds the Proprietario
        /// defaults, which are separate from the string property Proprietario.
        /// </summary>
        [JsonProperty("proprietario")]
        private Proprietario proprietario = new Proprietario();

        /// <summary>
        /// getRecensioni, getEventiProgramma, getEventiPassati and getEventoCorso all read this
        /// list, so they find nothing until it is filled.
        /// </summary>
        [JsonProperty("eventi")]
        public List<Evento> eventi = new List<Evento>();

        [JsonProperty("chePreferiscono")]
        public List<Utente> chePreferiscono = new List<Utente>();

        /// <summary>
        /// Placeholder values for a club being created. generaOggetto's object initializer runs
        /// after this constructor and overwrites them with the stored data.
        /// </summary>
        public Locale()
        {
            Nome = "Nuovo Locale";
            Descrizione = "Inserisci una descrizione del Locale";
            Abilitato = false;
            Città = "Citta";
            this.Proprietario = "";
        }

        public override Dictionary<string, object> getUploadableVersion()
        {
            throw new NotSupportedException();
        }
        public override string getSerializedVersion()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Awaits the user request and then the event request, and only afterwards checks the two
        /// results. A user failure is therefore the one reported when both requests fail. On
        /// success chePreferiscono and eventi are replaced by the returned objects whose ID appears
        /// in the matching list, and code "200" is returned. On failure both lists keep their
        /// previous contents.
        /// </summary>
        public async override Task<abstract_Nodo.relationshipWrapper> getInformazioniFromNodiAsync()
        {
            List<string> listaUtenti = new List<string>();
            listaUtenti.AddRange(new List<string>(k_preferiscono));
            PersistanceStorage.PersistanceStorage.utentiWrapper userRequest = await PersistanceStorage.PersistanceStorage.Instance.getUtentiFromIdAsync(listaUtenti);
            PersistanceStorage.PersistanceStorage.eventiWrapper eventRequest = await PersistanceStorage.PersistanceStorage.Instance.getEventiFromIdAsync(k_eventi);

            if (!userRequest.isSuccessFull())
                return new relationshipWrapper() { code = userRequest.code, message = "Error getting users for club: " + userRequest.message };

            if (!eventRequest.isSuccessFull())
                return new relationshipWrapper() { code = eventRequest.code, message = "Error getting event for club: " + eventRequest.message };

            List<Utente> listUtenti = userRequest.getUtenti();
            List<Evento> listEventi = eventRequest.getEventi();

            this.chePreferiscono = listUtenti.FindAll((usr) => k_preferiscono.Contains(usr.ID));
            this.eventi = listEventi.FindAll((evento) => k_eventi.Contains(evento.ID));

            return new relationshipWrapper() { code = "200", message = "ok" };
        }

        /// <summary>
        /// Aggiunge una visita ad un locale
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public async Task aggiungiVisitaLocaleAsync(Utente input)
        {
            if (input.ID != null)
            {
                // The time from getDataAsync is both the last path segment and the key in visite.
                // For club ID "L1" and time 1700 the path is VisiteLocali/L1/1700. A second visit
                // with the same time value makes visite.Add throw ArgumentException after the
                // store write.
                long data = await Sistema.Sistema.Instance.getDataAsync();
                string path = "VisiteLocali/" + this.ID + "/" + data;
                var datiVisita = await PersistanceStorage.PersistanceStorage.Instance.caricaOggettoAsync(path,input.ID);
                // The visit is added locally only after the store returns a result.
                if(datiVisita != null)
                    visite.Add(data, input.ID);

            }
        }

        /// <summary>
        /// Stored form of a club. generaOggetto maps ImmagineCopertina, Latitudine and Longitudine
        /// to url_immagine, latitude and longitude, and proprietario maps each owner ID to its
        /// stored data.
        /// </summary>
        public class wrapperLocale
        {
            public bool Abilitato;
            public string Cap;
            public string Città;
            public string Descrizione;
            public string EmailLocale;
            public string ImmagineCopertina;
            public string Indirizzo;
            public double Latitudine;
            public double Longitudine;
            public bool Nascosto;
            public string Nome;
            public string PaginaFacebook;
            public Dictionary<string, Proprietario.wrapperProprietario> proprietario;
            public string Proprietario;
            public string Regione;
            public string SitoWeb;
            public string Telefono;
            public List<string> preferiscono;
            public List<string> collaboratori;
            public List<string> eventi;

            /// <summary>
            /// Maps a visit time to the visiting user's ID, the same shape that
            /// aggiungiVisitaLocaleAsync writes.
            /// </summary>
            public Dictionary<long, string> visite;

            /// <summary>
            /// Builds a Locale from its stored form, with ID coming from the node key. The key
            /// lists are taken over as they are, not copied; favourites and visits start empty when
            /// none were stored, the other lists may be null.
            /// </summary>
            public Locale generaOggetto(string IDLocale)
            {
                Locale locale = new Locale() { ID = IDLocale, Abilitato = this.Abilitato,
                    Cap = this.Cap,
                    Città = this.Città,
                    Descrizione = this.Descrizione,
                    EmailLocale = this.EmailLocale,
                    url_immagine = this.ImmagineCopertina,
                    Indirizzo = this.Indirizzo,
                    latitude = this.Latitudine,
                    longitude = this.Longitudine,
                    Nascosto= this.Nascosto,
                    Nome = this.Nome,
                    PaginaFacebook = this.PaginaFacebook,
                    Proprietario = this.Proprietario,
                    Regione = this.Regione,
                    SitoWeb = this.SitoWeb,
                    Telefono = this.Telefono,
                    k_preferiscono = this.preferiscono ?? new List<string>(),
                    k_collaboratori = this.collaboratori,
                    k_eventi = this.eventi,
                    visite = this.visite ?? new Dictionary<long, string>()
                };

                // Each entry overwrites the previous owner. With several entries only the last one
                // enumerated remains, and with none the constructor's default Proprietario stays.
                // A null proprietario map makes this loop throw NullReferenceException.
                foreach(string key in this.proprietario.Keys)
                    locale.proprietario = this.proprietario[key].generaOggetto(key);

                return locale;
            }
        }

        public override view_PinHangover getPin()
        {
            // The name fills both Label and title, and the street address fills both Address and
            // subtitle. The icon name is used bare on iOS and with a drawable/ prefix on other
            // platforms.
            view_PinHangover pin = new view_PinHangover() { Position = new Xamarin.Forms.Maps.Position(this.latitude, this.longitude), Label = this.getNome, Address = this.Indirizzo, title = this.getNome,subtitle = this.Indirizzo };

            if (App.isIosPlatform())
                pin.icon = "map_clubBenefit.png";
            else
                pin.icon = "drawable/map_clubBenefit.png";
            return pin;
        }

        public string getNome
        {
            get
            {
                return this.Nome;
            }

        }
        public string getVisualizzazioniToString
        {
            get
            {
                return AppResources.lbl_views + ": " + this.getVisualizzazioni;
            }
        }
        public string getPreferitiToString
        {
            get
            {
                return AppResources.lbl_favourites + ":" + this.getNumeroPreferiti;
            }
        }
        public string getVoto
        {
            get
            {
                return this.getMedia;
            }
        }

        /// <summary>
        /// Sums voto over every review of every event and divides by the review count with integer
        /// division. For example, votes 4, 5 and 5 give 14 / 3 = 4 filled stars. A sum of 0, from
        /// no reviews or from all votes being 0, returns lbl_no_reviews instead, which also keeps
        /// the division away from a zero count.
        /// </summary>
        public string getMedia
        {
            get
            {
                int val = 0;
                foreach (Recensione rec in this.getRecensioni())
                    val += rec.voto;
                if (val != 0)
                    return Recensione.getStelle(val / this.getRecensioni().Count);
                else
                    return AppResources.lbl_no_reviews;
            }
        }
        public string Citta
        {
            get { return this.Città; }

        }

        public bool shouldDisplayAd
        {
            get
            {
                return false;
            }
        }


        public bool shouldDisplayLocale
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Counts one entry per distinct visit time stored in visite, and returns "0" when visite
        /// is null.
        /// </summary>
        public string getVisualizzazioni
        {
            get
            {
                if (this.visite != null)
                    return this.visite.Values.ToList().Count.ToString();
                return "0";
            }
        }

        /// <summary>
        /// Counts favourite IDs rather than resolved users, and returns "0" when the list is null.
        /// </summary>
        public string getNumeroPreferiti
        {
            get
            {
                if (this.k_preferiscono != null)
                    return (this.k_preferiscono.Count).ToString();
                return "0";
            }
        }

        public string getPreferiti
        {
            get
            {
                if (this.k_preferiscono == null)
                    return "";
                return AppResources.lbl_favourites + ":" + this.k_preferiscono.Count;
            }
        }

        public class wrapperEventoPaginaLocale
        {
            public List<Evento> eventi;
            public string title;
        }

        public wrapperEventoPaginaLocale getEventiVisualizzare()
        {
            // Picks, in order, the single event in progress, then all unfinished events sorted,
            // then past events in reverse order. The in-progress check must come first, because an
            // event in progress is also unfinished and would otherwise be listed under the
            // scheduled title. The concluded title is returned even when there are no past events.
            long dataNow =  converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now);
            Evento eventoCorso = this.getEventoCorso(dataNow);
            if (eventoCorso != null)
                return new wrapperEventoPaginaLocale() { eventi = new List<Evento>() { eventoCorso }, title = AppResources.lbl_in_progress };

            List<Evento> eventiFuturi = getEventiProgramma(dataNow);

            if (eventiFuturi.Count != 0)
                return new wrapperEventoPaginaLocale() { eventi = eventiFuturi, title = AppResources.lbl_scheduled };
            return new wrapperEventoPaginaLocale() { eventi = this.getEventiPassati(dataNow), title = AppResources.lbl_concluded };
        }

        public string citta
        {
            get
            {
                return Città;
            }
        }

        public string getIDPagamentiProprietario()
        {
            if (this.proprietario != null)
                return proprietario.IDPagamenti;
            return null;
        }

        /// <summary>
        /// True when the preferiti list of App.getCorrente() lacks this club. Contains uses the
        /// Equals override below, so another club at the same coordinates counts as already present
        /// even if its ID differs. isFavouriteDescription uses the same match.
        /// </summary>
        public bool canBeAddedToFavourite
        {
            get
            {
                return !App.getCorrente().preferiti.Contains(this);
            }
        }

        public string isFavouriteDescription
        {
            get
            {
                if (App.getCorrente().preferiti.Contains(this))
                    return AppResources.btn_favourite;
                return AppResources.btn_follow;
            }
        }

        public string descrizioneOrganizzazione
        {
            get
            {
                return AppResources.lbl_organizer + ": " + this.Nome + "(" + this.citta + ")";
            }
        }

        public string statoApertura
        {
            get
            {
                // A hidden club reads as closed and gets the first colour in coloreStato; any
                // other club reads as open.
                if (this.Nascosto)
                    return AppResources.lbl_close;
                return AppResources.lbl_open;
            }
        }

        public Color coloreStato
        {
            get
            {
                if (this.Nascosto)
                    return Color.FromHex("#ffd18f");
                return Color.FromHex("#FF7F00");
            }
        }

        public List<Recensione> getRecensioni()
        {
            List<Recensione> recensioni = new List<Recensione>();
            // Builds a new list on every call by flattening the reviews of each event in eventi
            // order. Events whose recensioni is null are skipped.
            foreach (Evento evento in this.eventi)
            {
                if (evento.recensioni != null)
                    foreach (Recensione recensione in evento.recensioni)
                        recensioni.Add(recensione);
            }
            return recensioni;
        }

        /// <summary>
        /// Ritorna tutti i prossimi eventi di questo locale
        /// </summary>
        /// <returns></returns>
        public List<Evento> getEventiProgramma(long adesso)
        {
            // Keeps events not finished at adesso, including ones already in progress, and sorts
            // them by Evento's own ordering. FindAll returns a new list, so sorting never reorders
            // eventi.
            List<Evento> result = this.eventi.FindAll((Evento evento) => !evento.isFinito(adesso));
            result.Sort();
            return result;
        }

        /// <summary>
        /// ritorna tutti gli eventi passati di questo locale
        /// </summary>
        /// <returns></returns>
        public List<Evento> getEventiPassati(long adesso)
        {
            // Keeps finished events only, sorted and then reversed, which gives the opposite of
            // Evento's ordering.
            List<Evento> result = this.eventi.FindAll((Evento evento) => evento.isFinito(adesso));
            result.Sort();
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Restituisce il prossimo evento del locale
        /// </summary>
        /// <returns></returns>
        public Evento getUltimoEventoProgramma()
        {
            // Takes the upcoming events, sorted, so the eventi list itself keeps its order. Null
            // when none is scheduled.
            List<Evento> programma = getEventiProgramma(converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now));
            return programma.FirstOrDefault();
        }

        /// <summary>
        /// Restituisce l'evento in corso del locale
        /// </summary>
        /// <returns></returns>
        public Evento getEventoCorso(long adesso)
        {
            try
            {
                // Returns the first event in eventi order that has started and not finished at
                // adesso. First throws when nothing matches, and the catch turns that, or any
                // other exception, into null.
                return this.eventi.FindAll((Evento evento) => evento.isIniziato(adesso) && !evento.isFinito(adesso)).First();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override bool Equals(object obj)
        {
            Locale locale = obj as Locale;
            if (locale == null)
                return false;
            // Exact double comparison of both coordinates, regardless of ID or name. GetHashCode
            // sums the same two hashes, so equal clubs hash alike.
            return this.latitude == locale.latitude && this.longitude == locale.longitude;
        }

        public override int GetHashCode()
        {
            return this.latitude.GetHashCode() + this.longitude.GetHashCode();
        }

        public int CompareTo(Locale other)
        {
            // Compares the other name against this one, so a sort gives descending names. With
            // this "Arco" and other "Bar" the result is positive, and "Bar" is placed first. A
            // null other, or a null Nome on other, throws NullReferenceException.
            return other.Nome.CompareTo(this.Nome);
        }

        public override string getPath()
        {
            return "Locale/" + this.ID;
        }
    }

}

/*
 * Models an app user whose profile and relationships live in a remote store reached through
 * PersistanceStorage. Each relationship is kept twice: as raw IDs or wrapper dictionaries read
 * from the store (the k_ fields and visite), and as resolved object lists (amici, biglietti,
 * notizie and others) that getInformazioniFromNodiAsync builds by fetching the referenced users,
 * clubs and events. wrapperUtente is the stored record shape: generaOggetto turns it into an
 * Utente, and its Utente constructor builds the profile that is posted on registration and on
 * update. statusWrapper holds the level table and measures progress from the count of resolved
 * reviews. The store-backed mutators (favourites, blocking, friendship, tickets) generally change
 * local lists only after the store call reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Firebase.Storage;
using Hangover.Abstract;
using Hangover.Celle;
using Plugin.Media.Abstractions;
using Hangover;
using Hangover.Popup;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Net.Http.Headers;
using Hangover.Facebook;
using Hangover.PersistanceStorage;
using Hangover.Sistema;

using Hangover.Mappamondo;
using Hangover.SistemaPagamenti;
using Hangover.View;

using static Hangover.PersistanceStorage.PersistanceStorage;

using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using static Hangover.Model.Recensione;

namespace Hangover.Model
{
    /// <summary>
    /// Users are equal when their IDs match and sort by Nome, then Cognome. Every k_ list or
    /// dictionary and its same-named object list are filled separately, so they agree only after
    /// getInformazioniFromNodiAsync or the matching mutator has run.
    /// </summary>
    public class Utente : abstract_NodoPosizione, IComparable<Utente>
    {
        [JsonProperty("Nome")]
        public string Nome { get; set; }
        [JsonProperty("Cognome")]
        public string Cognome { get; set; }
        [JsonProperty("Nazionalita")]
        public string Nazionalita { get; set; }
        [JsonProperty("Regione")]
        public string Regione { get; set; }
        [JsonProperty("Citta")]
        public string Citta { get; set; }
        [JsonProperty("Cellulare")]
        public string Cellulare { get; set; }
        [JsonProperty("Sesso")]
        public string Sesso { get; set; }
        /// <summary>
        /// Birth date is held as a long and read or written under the "Compleanno" key, matching
        /// wrapperUtente.Compleanno.
        /// </summary>
        [JsonProperty("Compleanno")]
        public long DataDiNascita { get; set; }
        [JsonProperty("Privacy")]
        public bool Privacy { get; set; }
        /// <summary>
        /// Read-only and evaluates to null on every read; wrapperUtente(Utente) and
        /// refreshUserTokeAsync read it.
        /// </summary>
        public string token => null;
        /// <summary>
        /// Holds the current level name. Null means no level has been reached yet: statusWrapper
        /// treats that as being below the first threshold, and getStatus shows a localized
        /// placeholder in its place.
        /// </summary>
        [JsonProperty("Status")]
        public string status { get; set; }
        [JsonProperty("visitanti")]
        public int visitanti { get; set; }
        /// <summary>
        /// email and password carry no JsonProperty attribute; copia copies them from another
        /// instance, and aggiungInformazioniFromService sets email from the sign-in service.
        /// </summary>
        public string email { get; set; }
        public string password { get; set; }
        public MediaFile immagine { get; set; }
        /// <summary>
        /// ID lists as read from the store. They start empty, but generaOggetto swaps in the
        /// wrapper's lists by reference, and those can be null. This is why
        /// getInformazioniFromNodiAsync checks each list for null before using it.
        /// </summary>
        public List<string> k_bloccati = new List<string>();
        public List<string> k_amici = new List<string>();
        public List<string> k_preferiti = new List<string>();
        /// <summary>
        /// IDs of clubs the user is linked to, filled from wrapperUtente.locali.
        /// getInformazioniFromNodiAsync fetches these clubs but does not add them to preferiti.
        /// </summary>
        public List<string> k_collabora = new List<string>();
        /// <summary>
        /// Stored records keyed by their store key. They stay null until generaOggetto or a refresh
        /// method assigns them.
        /// </summary>
        public Dictionary<string, Notizia.wrapperNotizia> k_notizie;
        public Dictionary<string, Biglietto.wrapperBiglietto> k_biglietti;
        public Dictionary<string, Recensione.wrapperRecensione> k_recensioni;
        /// <summary>
        /// Profile visits: the key is the time of the visit as returned by Sistema.getDataAsync,
        /// and the value is the visitor's ID.
        /// </summary>
        public Dictionary<long, string> visite;
        /// <summary>
        /// Level table plus a back-reference to this user. It is set by generaOggetto or by either
        /// registraAsync overload.
        /// </summary>
        public statusWrapper statusDB;

        /// <summary>
        /// Shape of a user record in the store. The relationship fields here are named amici,
        /// bloccati, preferiti and locali, while on Utente the same data sits in the k_ fields.
        /// </summary>
        public class wrapperUtente
        {
            public string Cellulare;
            public string Nome;
            public string Cognome;
            public long Compleanno;
            public string ImmagineProfilo;
            public bool Privacy;

            public string Nazionalita;
            public string Citta;
            public string Regione;
            public string Sesso;
            public string status;
            public string token;

            public List<string> bloccati;
            public List<string> amici;
            public List<string> preferiti;
            public List<string> locali;
            public Dictionary<string, Notizia.wrapperNotizia> notizie;
            public Dictionary<string, Biglietto.wrapperBiglietto> biglietti;
            public Dictionary<string, Recensione.wrapperRecensione> recensioni;
            /// <summary>
            /// Level table: each key is a review-count threshold and each value is the status name
            /// reached at that threshold, as read by the statusWrapper methods.
            /// </summary>
            public Dictionary<int, string> nextStatus;
            public Dictionary<long, string> visite;

            public wrapperUtente()
            {

            }
            /// <summary>
            /// Copies only the profile fields. Lists, dictionaries and nextStatus stay null, so the
            /// JSON posted by registraAsync and aggiornaUtenteAsync carries no relationships or
            /// level data.
            /// </summary>
            public wrapperUtente(Utente user)
            {
                Nome = user.Nome;
                Cognome = user.Cognome;
                Citta = user.Citta;
                Regione = user.Regione;
                Compleanno = user.DataDiNascita;
                Cellulare = user.Cellulare;
                ImmagineProfilo = user.url_immagine;
                Sesso = user.Sesso;
                status = user.status;
                Privacy = user.Privacy;
                token = user.token;
            }

            /// <summary>
            /// The record has no ID field, so the caller passes the store key as IDUtente. Lists
            /// and dictionaries are handed over by reference, not copied. The Utente constructor
            /// runs before the initializer, so its default region, city and sex are overwritten by
            /// these values.
            /// </summary>
            public Utente generaOggetto(string IDUtente)
            {
                Utente output = new Utente()
                {
                    ID = IDUtente,
                    Nome = this.Nome,
                    Cognome = this.Cognome,
                    Cellulare = this.Cellulare,
                    DataDiNascita = this.Compleanno,
                    url_immagine = this.ImmagineProfilo,
                    Privacy = this.Privacy,
                    Regione = this.Regione,
                    Citta = this.Citta,
                    Sesso = this.Sesso,
                    status = this.status,
                    k_bloccati = this.bloccati,
                    k_amici = this.amici,
                    k_preferiti = this.preferiti,
                    visite = this.visite,
                    k_notizie = this.notizie,
                    k_biglietti = this.biglietti,
                    k_collabora = this.locali,
                    k_recensioni = this.recensioni,
                    statusDB = new statusWrapper(this.nextStatus, null)
                };

                // statusWrapper reads utente.status and utente.recensioni. The back-reference can
                // only be set here, because output does not exist yet while its initializer runs.
                output.statusDB.utente = output;

                return output;
            }
        }

        /// <summary>
        /// Level calculations over nextStatus. getNextStatus, getNumeroRecensioniLivelloCorrente
        /// and getNumeroRecensioniProssimoLivello sort by threshold and find the user's current
        /// status by value. utente must be set before any method that reads it is called.
        /// </summary>
        public class statusWrapper
        {
            public Dictionary<int, string> nextStatus;
            public Utente utente;
            public statusWrapper(Dictionary<int, string> nextStatus, Utente user)
            {
                this.utente = user;
                this.nextStatus = nextStatus;
            }

            /// <summary>
            /// Reads the first key in the dictionary's own enumeration order; unlike the other
            /// methods, it does not sort by threshold first.
            /// </summary>
            public string getFirstStatus()
            {
                return nextStatus[nextStatus.Keys.FirstOrDefault()];
            }

            /// <summary>
            /// Returns the level after the current one. Example with {0:"A", 5:"B", 10:"C"}: status
            /// "B" matches at i=1, so keys[2] gives "C". Status null gives "A". Status "C" reads
            /// keys[3], which throws IndexOutOfRangeException; the catch swallows it, so the method
            /// returns null. A status not in the table also returns null.
            /// </summary>
            public string getNextStatus()
            {
                // The entries are sorted by threshold and copied into a new dictionary; keys are
                // then read back from it in that order.
                var orderStat = nextStatus.OrderBy(obj => obj.Key).ToDictionary(key => key.Key, value => value.Value);
                if (utente.status == null)
                {
                    return orderStat.Values.ToList().First();
                }
                try
                {
                    for (int i = 0; i < orderStat.Keys.ToList().Count; i++)
                    {
                        // The key array is rebuilt on each pass; keys[i + 1] is the next threshold
                        // up.
                        int[] keys = orderStat.Keys.ToArray();
                        if (orderStat[keys[i]].Equals(utente.status))
                        {
                            return orderStat[keys[i + 1]];
                        }
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
 
            /// <summary>
            /// Next threshold minus the number of resolved reviews. Example: next threshold 10 with
            /// 7 reviews gives 3. This reads utente.recensioni directly, so it expects a non-null
            /// list.
            /// </summary>
            public int getRecensioniRimanenti()
            {
                return getNumeroRecensioniProssimoLivello() - utente.recensioni.Count();
            }
 
            /// <summary>
            /// Fraction of the current level's range already covered. Example: current threshold 5,
            /// next 10, 7 reviews written gives (7 - 5) / (10 - 5) = 0.4. The cast to double keeps
            /// the result from being truncated by integer division.
            /// </summary>
            public double getProgressionLevel()
            {
                int rangeRecensioni = getNumeroRecensioniProssimoLivello() - getNumeroRecensioniLivelloCorrente();
                return (double)(utente.getNumeroRecensioniScritte - getNumeroRecensioniLivelloCorrente()) / rangeRecensioni;
            }

            /// <summary>
            /// Returns the threshold whose name equals the current status. It returns 0 for a null
            /// status or for a status not in the table.
            /// </summary>
            public int getNumeroRecensioniLivelloCorrente()
            {
                var orderStat = nextStatus.OrderBy(obj => obj.Key).ToDictionary(key => key.Key, value => value.Value);

                if (utente.status == null)
                {
                    return 0;
                }
                try
                {
                    for (int i = 0; i < orderStat.Keys.ToList().Count; i++)
                    {
                        int[] keys = orderStat.Keys.ToArray();
                        if (orderStat[keys[i]].Equals(utente.status))
                        {
                            return keys[i];
                        }
                    }
                }
                catch (Exception)
                {
                }
                return 0;
            }

            /// <summary>
            /// Returns the smallest threshold when status is null. For a matched status it returns
            /// the next key up. At the top level keys[i + 1] throws, the exception is swallowed,
            /// and the result is 0.
            /// </summary>
            public int getNumeroRecensioniProssimoLivello()
            {
                var orderStat = nextStatus.OrderBy(obj => obj.Key).ToDictionary(key => key.Key, value => value.Value);
                if (utente.status == null)
                {
                    return orderStat.Keys.ToList().First();
                }
                try
                {
                    for (int i = 0; i < orderStat.Keys.ToList().Count; i++)
                    {
                        int[] keys = orderStat.Keys.ToArray();
                        if (orderStat[keys[i]].Equals(utente.status))
                        {
                            return keys[i + 1];
                        }
                    }
                }
                catch (Exception)
                {
                }
                return 0;
            }
        }
        /// <summary>
        /// Counts resolved reviews, not the k_recensioni entries, and gives 0 while the list is
        /// null.
        /// </summary>
        public int getNumeroRecensioniScritte
        {
            get
            {
                if (recensioni == null)
                {
                    return 0;
                }
                return recensioni.Count;
            }
        }

        /// <summary>
        /// Two-line label: the count on the first line and the localized word on the second, with
        /// "0" when the list is null.
        /// </summary>
        public string getCounterRecensioni
        {
            get
            {
                if (recensioni != null)
                {
                    return recensioni.Count().ToString() + "\n" + AppResources.lbl_reviews;
                }
                return "0\n" + AppResources.lbl_reviews;
            }
        }

        public string getCounterPreferiti
        {
            get
            {
                if (preferiti != null)
                {
                    return preferiti.Count().ToString() + "\n" + AppResources.lbl_favourite_events;
                }
                return "0\n" + AppResources.lbl_favourite_events;
            }
        }
        /// <summary>
        /// Shows a localized "no status" label in place of a null status.
        /// </summary>
        public string getStatus
        {
            get
            {
                if (status != null)
                {
                    return status;
                }
                return AppResources.lbl_no_review_status;
            }
        }

        /// <summary>
        /// Uses the email from the Facebook token when one exists. Otherwise it uses element 0 of
        /// the credentials saved by Memoria, which registraAsync(email, password) stores as email
        /// first.
        /// </summary>
        public string getEmail
        {
            get
            {
                if (Hangover.Facebook.Facebook.Instance.fb_token != null)
                {
                    return Hangover.Facebook.Facebook.Instance.fb_token.email;
                }
                return Memoria.Instance.getCredenziali()[0];
            }
        }
        public string getNomeCompleto
        {
            get { return Nome + " " + Cognome; }
        }
        /// <summary>
        /// Resolved objects rebuilt from the k_ fields by getInformazioniFromNodiAsync and changed
        /// by the mutators below; Equals and Remove on them rely on each type's Equals.
        /// </summary>
        [JsonProperty("amici")]
        public List<Utente> amici = new List<Utente>();
        [JsonProperty("bloccati")]
        public List<Utente> bloccati = new List<Utente>();
        [JsonProperty("preferiti")]
        public List<Locale> preferiti = new List<Locale>();
        [JsonProperty("biglietti")]
        public List<Biglietto> biglietti = new List<Biglietto>();
        [JsonProperty("notizie")]
        public List<Notizia> notizie { get; set; } = new List<Notizia>();
        [JsonProperty("recensioni")]
        public List<Recensione> recensioni { get; set; } = new List<Recensione>();

        /// <summary>
        /// Every new instance starts in the Mappamondo default region and province with Sesso
        /// "Maschio". The Mappamondo singleton and its defaults must be ready before any Utente is
        /// created, including those built by generaOggetto.
        /// </summary>
        public Utente()
        {
            Regione = Mappamondo.Mappamondo.Instance.default_region.nome;
            Citta = Mappamondo.Mappamondo.Instance.default_provincia.nome; 
            ImmageUploadPath = "Utenti/" + ID + "/ImmagineProfilo/ " + Sistema.Sistema.Instance.getDataLocale() + ".jpg";

            Sesso = "Maschio";
        }
        /// <summary>
        /// Cell template used when users are shown in a list.
        /// </summary>
        public DataTemplate getDataTemplate()
        {
            return new DataTemplate(typeof(cella_Utente));
        }
        /// <summary>
        /// Counts friend IDs, so it can be read before the friend objects are resolved.
        /// </summary>
        public int numeroAmici => k_amici.Count;
        
        /// <summary>
        /// Falls back to "Anonimo" so callers always get a non-null identifier.
        /// </summary>
        public string getNotNullableID()
        {
            return ID != null ? ID : "Anonimo";
        }
        
        /// <summary>
        /// Flat profile map for upload. It leaves out relationships, email and password.
        /// getSerializedVersion turns it into JSON.
        /// </summary>
        public override Dictionary<string, object> getUploadableVersion()
        {
            return new Dictionary<string, object>
                {
                    {"Nome", Nome},
                    {"Cognome",Cognome},
                    {"ImmagineProfilo", url_immagine},
                    {"Regione",Regione},
                    {"Citta",Citta},
                    {"Nazionalita", Nazionalita},
                    {"Cellulare",Cellulare},
                    {"Sesso",Sesso},
                    {"Compleanno", DataDiNascita},
                    {"Privacy", Privacy },
                    {"status", status },
                };
        }

        public override String getSerializedVersion()
        {
            return JsonConvert.SerializeObject(getUploadableVersion());
        }

        /// <summary>
        /// Resolves every k_ field into objects. It first collects the user, club and event IDs it
        /// needs, then fetches each group once, and finally builds amici, bloccati, preferiti,
        /// biglietti, notizie and recensioni from the fetched maps. Items that resolve to null are
        /// skipped.
        /// </summary>
        public override async Task<relationshipWrapper> getInformazioniFromNodiAsync()
        {
            // Tickets and notices start empty so that calling this again does not duplicate
            // entries; both lists are only appended to below.
            biglietti = new List<Biglietto>();
            notizie = new List<Notizia>();

            List<string> userToquery = new List<string>();

            // The query list starts as a copy of k_amici, so the AddRange calls below do not grow
            // the user's own friend list.
            if (k_amici != null)
            {
                userToquery = new List<string>(k_amici);
            }
            if (k_bloccati != null)
            {
                userToquery.AddRange(new List<string>(k_bloccati));
            }
            // Visitor IDs are appended to the user query without a duplicate check, so an ID that
            // is both a friend and a visitor appears twice.
            if (visite != null)
            {
                userToquery.AddRange(new List<string>(visite.Values.ToList()));
            }

            List<string> localiToquery = new List<string>();

            if (k_preferiti != null)
            {
                localiToquery = new List<string>(k_preferiti);
            }
            if (k_collabora != null)
            {
                localiToquery.AddRange(new List<string>(k_collabora));
            }
            List<string> eventiToquery = new List<string>();
            // Each ticket adds its event and club; Contains keeps each ID once in the query lists.
            if (k_biglietti != null)
            {
                foreach (var ticket in k_biglietti.Values)
                {
                    if (!eventiToquery.Contains(ticket.IDEvento))
                    {
                        eventiToquery.Add(ticket.IDEvento);
                    }
                    if (!localiToquery.Contains(ticket.IDLocale))
                    {
                        localiToquery.Add(ticket.IDLocale);
                    }
                }
            }
            // Each notice can refer to an event, a club and another user, so all three query lists
            // grow here.
            if (k_notizie != null)
            {
                foreach (var notice in k_notizie.Values)
                {
                    if (!eventiToquery.Contains(notice.IDEvento))
                    {
                        eventiToquery.Add(notice.IDEvento);
                    }
                    if (!localiToquery.Contains(notice.IDLocale))
                    {
                        localiToquery.Add(notice.IDLocale);
                    }
                    if (!userToquery.Contains(notice.IDUtente))
                    {
                        userToquery.Add(notice.IDUtente);
                    }
                }
            }
            // Reviewed events are added so that each review can be given its Evento below.
            if (k_recensioni != null)
            {
                foreach (var recensione in k_recensioni.Values)
                {
                    eventiToquery.Add(recensione.IDEvento);
                }
            }
            
            // All three fetches finish before any result is checked. The checks then run in the
            // order users, events, clubs, and the first failure found is the one returned.
            utentiWrapper userRequest = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getUtentiFromIdAsync(userToquery);
            localiWrapper clubRequest = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getLocaliFromIDAsync(localiToquery);
            eventiWrapper eventRequest = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getEventiFromIdAsync(eventiToquery);

            if (!userRequest.isSuccessFull())
            {
                return new relationshipWrapper() { code = userRequest.code, message = "Error getting users for user: " + userRequest.message };
            }
            if (!eventRequest.isSuccessFull())
            {
                return new relationshipWrapper() { code = eventRequest.code, message = "Error getting event for user: " + eventRequest.message };
            }
            if (!clubRequest.isSuccessFull())
            {
                return new relationshipWrapper() { code = clubRequest.code, message = "Error getting clubs for user: " + clubRequest.message };
            }

            var userMap = userRequest.getDizionarioUtenti();
            var clubMap = clubRequest.getDizionarioLocali();
            var eventMap = eventRequest.getDizionarioEventi();

            // The fetched users also include blocked users, visitors and notice authors, so each
            // list keeps only the users its own ID list names. An ID with no match in the response
            // is left out.
            if (k_amici != null)
            {
                amici = userMap.Values.ToList().FindAll(usr =>
                {
                    return k_amici.Contains(usr.ID);
                });
            }

            if (k_bloccati != null)
            {
                bloccati = userMap.Values.ToList().FindAll(usr =>
                {
                    return k_bloccati.Contains(usr.ID);
                });
            }

            if (k_preferiti != null)
            {

                // Clubs fetched for tickets, notices or k_collabora are not added to preferiti;
                // only IDs in k_preferiti are kept.
                preferiti = clubMap.Values.ToList().FindAll(locale =>
                {
                    return k_preferiti.Contains(locale.ID);
                });
            }
            if (k_biglietti != null)
            {
                foreach (var ticket in k_biglietti.Values)
                {
                    // Each ticket is resolved against the fetched events and clubs, and a null
                    // result leaves it out of biglietti.
                    var new_ticket = ticket.generaOggetto(eventMap, clubMap);
                    if (new_ticket != null)
                    {
                        biglietti.Add(new_ticket);
                    }
                }
            }
            if (k_notizie != null)
            {
                foreach (var notice in k_notizie.Values)
                {
                    var generatedValue = notice.generaOggetto(userMap, eventMap, clubMap);
                    if (generatedValue != null)
                    {
                        notizie.Add(generatedValue);
                    }
                }
            }
            // The list is rebuilt from scratch. Each review gets this user as its author, and its
            // event comes through the indexer, so every reviewed event must be among the fetched
            // events.
            if (k_recensioni != null)
            {
                recensioni = new List<Recensione>();
                foreach (var key in k_recensioni.Keys)
                {
                    var recensione = k_recensioni[key].generateObject(key, null);
                    recensione.recensore = this;
                    recensione.evento = eventMap[recensione.IDEvento];

                    recensioni.Add(recensione);
                }
            }
            // Sorting follows Notizia's own comparison, after all notices are added.
            notizie.Sort();

            return new relationshipWrapper() { code = "200", message = "ok" };
        } 

        /// <summary>
        /// The ticket list is emptied before the fetch. A failed fetch therefore leaves it empty,
        /// while k_biglietti keeps its earlier content, and the call reports the error.
        /// </summary>
        public async Task<relationshipWrapper> refreshBigliettiAsync()
        {
            biglietti = new List<Biglietto>();
            bigliettiWrapper ticketList = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getBigliettiAsync(this);
            if (!ticketList.isSuccessFull())
            {
                return new relationshipWrapper() { code = "500", message = "error getting user tickets " + ticketList.message };
            }
            else
            {
                // On success the whole ticket dictionary is replaced with the fetched one, so
                // tickets removed in the store also disappear here.
                k_biglietti = ticketList.data;
            }
            var eventiToquery = new List<string>();
            var localiToquery = new List<string>();
            if (k_biglietti != null)
            {
                foreach (var ticket in k_biglietti.Values)
                {
                    if (!eventiToquery.Contains(ticket.IDEvento))
                    {
                        eventiToquery.Add(ticket.IDEvento);
                    }
                    if (!localiToquery.Contains(ticket.IDLocale))
                    {
                        localiToquery.Add(ticket.IDLocale);
                    }
                }
            }
            // Events are fetched before clubs, and each result is checked at once, so a failed
            // event fetch skips the club fetch.
            eventiWrapper eventRequest = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getEventiFromIdAsync(eventiToquery);
            if (!eventRequest.isSuccessFull())
            {
                return new relationshipWrapper() {code = "500", message = "error getting events for user ticket " + eventRequest.message};
            }
            localiWrapper clubRequest = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getLocaliFromIDAsync(localiToquery);
            if(!clubRequest.isSuccessFull())
            {
                return new relationshipWrapper() { code = "500", message = "error getting clubs for user ticke " + clubRequest.message };
            }

            if (k_biglietti != null)
            {
                foreach (var ticket in k_biglietti.Values)
                {
                    var generatedValue = ticket.generaOggetto(eventRequest.getDizionarioEventi(), clubRequest.getDizionarioLocali());
                    if (generatedValue != null)
                    {
                        biglietti.Add(generatedValue);
                    }
                }
            }
            return new relationshipWrapper() { code = "200", message = "ok" };
        }

        /// <summary>
        /// Reloads notices, then resolves their events, clubs and authors. k_notizie is replaced as
        /// soon as the first fetch succeeds, but notizie is cleared only after all three lookups
        /// succeed. A failed lookup therefore keeps the old resolved list.
        /// </summary>
        public async Task<relationshipWrapper> refeshNotizieAsync()
        {
            notizieWrapper notice = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getNotizieAsync(this);
            if (!notice.isSuccessFull())
            {
                return new relationshipWrapper() { code = "500", message = notice.message };
            }
            k_notizie = notice.data;
            var eventiToquery = new List<string>();
            var clubToquery = new List<string>();
            var userToquery = new List<string>();
            if (k_notizie != null)
            {
                foreach (var item in k_notizie.Values)
                {
                    if (!eventiToquery.Contains(item.IDEvento))
                    {
                        eventiToquery.Add(item.IDEvento);
                    }
                    if (!clubToquery.Contains(item.IDLocale))
                    {
                        clubToquery.Add(item.IDLocale);
                    }
                    if (!userToquery.Contains(item.IDUtente))
                    {
                        userToquery.Add(item.IDUtente);
                    }
                }
            }

            eventiWrapper eventRequest = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getEventiFromIdAsync(eventiToquery);
            if (!eventRequest.isSuccessFull())
            {
                return new relationshipWrapper() { code = "500", message = "error getting event for user news " + eventRequest.message};
            }
            localiWrapper clubRequest = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getLocaliFromIDAsync(clubToquery);
            if (!clubRequest.isSuccessFull())
            {
                return new relationshipWrapper() { code = "500", message = "error getting club for user news " + clubRequest.message };
            }
            utentiWrapper userRequest = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getUtentiFromIdAsync(userToquery);
            if (!userRequest.isSuccessFull())
            {
                return new relationshipWrapper() { code = "500", message = "error getting user for user news " + userRequest.message };
            }

            // Cleared here, after every fetch has succeeded, so the list is rebuilt rather than
            // appended to.
            notizie.Clear();
            if (k_notizie != null)
            {
                foreach (var item in k_notizie.Values)
                {
                    var generatedValue = item.generaOggetto(userRequest.getDizionarioUtenti(), eventRequest.getDizionarioEventi(), clubRequest.getDizionarioLocali());
                    if (generatedValue != null)
                    {
                        notizie.Add(generatedValue);
                    }
                }
            }
            notizie.Sort();
            return new relationshipWrapper() { code = "200", message = "ok." };


        }

        /// <summary>
        /// Copies name, sex, picture URL and email from an external sign-in service into this
        /// profile, before it is posted by registraAsync(registrationService).
        /// </summary>
        public void aggiungInformazioniFromService(abstract_ServiceWrapper wrapper)
        {
            Nome = wrapper.getNome();
            Cognome = wrapper.getCognome();
            Sesso = wrapper.getSesso();
            url_immagine = wrapper.getImmagineProfilo();
            email = wrapper.getEmail();
        }

        /// <summary>
        /// Runs the steps in order: service status, online flag, app version, account creation,
        /// profile post, saving the credentials locally, loading the level table, analytics event.
        /// Any failure returns code "500" with that step's message, and steps already done stay in
        /// place. For example, if the profile post fails after the account was created, the account
        /// remains.
        /// </summary>
        public async Task<authenticationWrapper> registraAsync(string email, string password)
        {
            Hangover.PersistanceStorage.PersistanceStorage.statusWrapper wrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getStatoServizioAsync();

            if (!wrapper.isSuccessFull())
            {
                return new authenticationWrapper() { code = "500", message = wrapper.message };
            }

            if (!wrapper.data.online)
            {
                return new authenticationWrapper() { code = "500", message = wrapper.message };
            }

            // The version check is skipped when App.DEVELOPMENT is set.
            if (!wrapper.data.isAppUpdated() && !App.DEVELOPMENT)
            {
                return new authenticationWrapper() { code = "500", shouldUpdateApp = true, message = AppResources.lbl_not_updated };
            }

            authenticationWrapper credenzialiWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.creaCredenzialiUtenteAsync(email, password);

            if (!credenzialiWrapper.isSuccessFull())
            {
                return new authenticationWrapper() { code = "500", message = credenzialiWrapper.message };
            }

            // The ID comes from the created credentials and must be set before the profile JSON
            // below is built, because it is the record's key.
            ID = credenzialiWrapper.userID;

            // The posted JSON is one object whose only property is named by the user ID and holds
            // the wrapperUtente profile.
            string utente = JsonConvert.SerializeObject(new Dictionary<string, object>()
                    {
                        { ID, new wrapperUtente(this) }
                    });

            utentiWrapper profiloWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.postUtenteAsync(utente);

            if (!profiloWrapper.isSuccessFull())
            {
                return new authenticationWrapper() { code = "500", message = profiloWrapper.message };
            }

            // Credentials are saved locally only after the profile post succeeds; getEmail later
            // reads element 0 back.
            Memoria.Instance.setCredenziali(email, password);

            userstatusWrapper livelliWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getUserStatus();

            if (!livelliWrapper.isSuccessFull())
            {
                return new authenticationWrapper() { code = "500", message = livelliWrapper.message };
            }

            // The level table is tied to this user, so the statusWrapper methods read this user's
            // status and reviews.
            statusDB = new statusWrapper(livelliWrapper.data, this);
            Hangover.PersistanceStorage.PersistanceStorage.Instance.generaEvento("utenteRegistrato", new Dictionary<string, string>()
                {
                    { "userID", ID },
                    { "date", Sistema.Sistema.Instance.getData().ToString() }
                });
            return new authenticationWrapper()
            {
                code = "200",
                message = "ok"
            };
        }

        public enum registrationService
        {
            facebook
        };
        /// <summary>
        /// Same order of steps as the email overload, but the account comes from a Facebook sign-up
        /// using the current token. The ID is read from the storage session, and no credentials are
        /// saved locally. A value other than facebook throws NotSupportedException after the
        /// service checks have already run.
        /// </summary>
        public async Task<authenticationWrapper> registraAsync(registrationService service)
        {
            Hangover.PersistanceStorage.PersistanceStorage.statusWrapper wrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getStatoServizioAsync();

            if (!wrapper.isSuccessFull())
            {
                return new authenticationWrapper() { code = "500", message = wrapper.message };
            }

            if (!wrapper.data.online)
            {
                return new authenticationWrapper() { code = "500", message = wrapper.message };
            }

            if (!wrapper.data.isAppUpdated() && !App.DEVELOPMENT)
            {
                return new authenticationWrapper() { code = "500", shouldUpdateApp = true, message = AppResources.lbl_not_updated };
            }

            if(service == registrationService.facebook)
            {
                Facebook.Facebook.signInWrapper signUpWrapper = await Facebook.Facebook.Instance.signUp(Facebook.Facebook.Instance.fb_token.token);
                if (!signUpWrapper.isSuccessFull())
                {
                    return new authenticationWrapper() { code = "500", message = signUpWrapper.message };
                }
                ID = Hangover.PersistanceStorage.PersistanceStorage.Instance.sessione.User.LocalId;
            }
            else
            {
                throw new NotSupportedException();
            }

            // Guards against a session that produced no LocalId, since the ID is needed as the
            // profile key.
            if (ID == null)
            {
                return new authenticationWrapper() { code = "500", message = "An error occured whit the registration: (no ID)" };
            }

            string utente = JsonConvert.SerializeObject(new Dictionary<string, object>()
                    {
                        { ID, new wrapperUtente(this) }
                    });

            utentiWrapper profiloWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.postUtenteAsync(utente);

            if (!profiloWrapper.isSuccessFull())
            {
                return new authenticationWrapper() { code = "500", message = profiloWrapper.message };
            }

            userstatusWrapper livelliWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.getUserStatus();
            if (!livelliWrapper.isSuccessFull())
            {
                return new authenticationWrapper() { code = "500", message = livelliWrapper.message };
            }

            statusDB = new statusWrapper(livelliWrapper.data, this);
            Hangover.PersistanceStorage.PersistanceStorage.Instance.generaEvento("utenteRegistrato", new Dictionary<string, string>()
                {
                    { "userID", ID },
                    { "date", Sistema.Sistema.Instance.getData().ToString() }
                });
            return new authenticationWrapper()
            {
                code = "200",
                message = "ok"
            };
        }

        /// <summary>
        /// Reset email only makes sense for email and password accounts, so an active Facebook
        /// session is refused. getEmail is read once for the null check and once more for the
        /// request.
        /// </summary>
        public async Task<authenticationWrapper> inviaPasswordResetAsync()
        {
            if (Facebook.Facebook.Instance.isFacebookSessionActive())
            {
                return new authenticationWrapper() { code = "500", message = AppResources.lbl_no_recovery_for_auth };
            }
            if (getEmail == null)
            {
                return new authenticationWrapper() { code = "500", message = AppResources.lbl_recovery_error };
            }
            return await Hangover.PersistanceStorage.PersistanceStorage.Instance.inviaPasswordResetAsync(getEmail);
        }

        /// <summary>
        /// Never returns null, so callers can enumerate the result directly.
        /// </summary>
        public List<Locale> getPreferiti()
        {
            if (preferiti != null)
            {
                return preferiti;
            }
            return new List<Locale>();
        }

        /// <summary>
        /// Marks a favourite by writing a fresh GUID at LocaliPreferiti/{current user}/{club}. The
        /// path uses App.getCorrente().ID, not this user's ID. On success both local lists are
        /// appended without a duplicate check, and an analytics event is logged.
        /// </summary>
        public async Task<uploadObjectWrapper> aggiungiLocalePreferitiAsync(Locale locale)
        {
            string path = "LocaliPreferiti/" + App.getCorrente().ID + "/" + locale.ID;

            uploadObjectWrapper wrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.caricaOggettoAsync(path, Guid.NewGuid());
            if (wrapper.isSuccessFull())
            {
                k_preferiti.Add(locale.ID);
                preferiti.Add(locale);

                Hangover.PersistanceStorage.PersistanceStorage.Instance.generaEvento("localePreferito", new Dictionary<string, string>()
                {
                    { "userID", App.getCorrente().ID },
                    { "date", Sistema.Sistema.Instance.getData().ToString() },
                    { "club", locale.Nome + " " + locale.ID }
                });
            }
            return wrapper;
        }

        /// <summary>
        /// Deletes the same path that aggiungiLocalePreferitiAsync writes. preferiti.Remove depends
        /// on Locale's equality.
        /// </summary>
        public async Task<deleteObjectWrapper> rimuoviLocalePreferitiAsync(Locale locale)
        {
            string path = "LocaliPreferiti/" + App.getCorrente().ID + "/" + locale.ID;

            deleteObjectWrapper wrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.eliminaOggettoAsync(path);
            if (wrapper.isSuccessFull())
            {
                k_preferiti.Remove(locale.ID);
                preferiti.Remove(locale);
            }
            
            return wrapper;
        }

        /// <summary>
        /// Builds a friend-request notice that names askUser and stores it under this user's
        /// Notizie node. On success it is appended to the local list without re-sorting.
        /// </summary>
        public async Task<uploadObjectWrapper> inviaRichiestaAmiciziaAsync(Utente askUser)
        {
            Notizia notizia = new Notizia()
            {
                Tipo = "RichiestaAmicizia",
                IDUtente = askUser.ID,
                Data = Converter.converter_DateTime.DataTimeToUnixTimeStamp(DateTime.Now),
                utente = askUser
            };
            string path = "Notizie/" + ID + "/" + notizia.ID;

            uploadObjectWrapper wrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.caricaOggettoAsync(path, notizia.getUploadableVersion());
            if (wrapper.isSuccessFull())
            {
                notizie.Add(notizia);
            }
            return wrapper;
        }

        /// <summary>
        /// On success the friendship is mirrored locally on both users, in their object and ID
        /// lists, so both sides show it without a reload.
        /// </summary>
        public async Task<confirmAmiciziaWrapper> setAmiciziaUtentiAsync(Utente askUser)
        {
            confirmAmiciziaWrapper returnvalue = await Hangover.PersistanceStorage.PersistanceStorage.Instance.setAmiciziaUtentiAsync(askUser.ID, ID);
            if (returnvalue.isSuccessFull())
            {
                amici.Add(askUser);
                k_amici.Add(askUser.ID);
                askUser.amici.Add(this);
                askUser.k_amici.Add(ID);
            }
            return returnvalue;
        }

        /// <summary>
        /// Contains uses Utente.Equals, so a match is by ID, not by reference.
        /// </summary>
        public bool isUserBloccato(Utente user)
        {
            if (bloccati.Count == 0)
            {
                return false;
            }
            return bloccati.Contains(user);
        }
        /// <summary>
        /// Blocking writes a GUID string at ListaBlocco/{ID}/{other ID}. On success the user is
        /// added to both local lists.
        /// </summary>
        public async Task<uploadObjectWrapper> bloccaUtenteAsync(Utente utente)
        {
            string url = "ListaBlocco/" + ID + "/" + utente.ID;
            uploadObjectWrapper wrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.caricaOggettoAsync(url, Guid.NewGuid().ToString());
            if (wrapper.isSuccessFull())
            {
                k_bloccati.Add(utente.ID);
                bloccati.Add(utente);
            }
            return wrapper;
        }

        /// <summary>
        /// Deletes the block entry. On success the local lists drop the user by ID and by equality.
        /// </summary>
        public async Task<deleteObjectWrapper> sbloccaUtenteAsync(Utente utente)
        {
            string url = "ListaBlocco/" + ID + "/" + utente.ID;

            deleteObjectWrapper wrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.eliminaOggettoAsync(url);

            if (wrapper.isSuccessFull())
            {
                k_bloccati.Remove(utente.ID);
                bloccati.Remove(utente);
            }
            return wrapper;
        }

        /// <summary>
        /// Records that input visited this user, keyed by the current server time, and skips
        /// visitors with no ID. The local entry is added whenever the upload returns a wrapper, and
        /// Dictionary.Add throws if that time key is already present. visite must be non-null.
        /// </summary>
        public async Task aggiungiVisitaUtenteAsync(Utente input)
        {
            if (input.ID != null)
            {
                long dataCorrente = await Sistema.Sistema.Instance.getDataAsync();
                string url = "VisiteUtenti/" + ID + "/" + dataCorrente.ToString();
                if (await Hangover.PersistanceStorage.PersistanceStorage.Instance.caricaOggettoAsync(url, input.ID) != null)
                {
                    visite.Add(dataCorrente, input.ID);
                }
            }
        }

        /// <summary>
        /// Stores the position on success. A null position, or one at exactly (0, 0), is reported
        /// as a missing location permission.
        /// </summary>
        public async Task<Sistema.Sistema.positionWrapper> getPosizioneAsync()
        {
            Sistema.Sistema.positionWrapper positionWrapper = await Sistema.Sistema.Instance.ottieniPosizioneAsync();
            if (positionWrapper.isSuccessFull())
            {
                posizione = positionWrapper.posizione;
            }
            else
            {
                return positionWrapper;
            }
            if (posizione == null || (posizione.Latitude == 0 && posizione.Longitude == 0))
            {
                return new Sistema.Sistema.positionWrapper() { code = "500", message = AppResources.lbl_postion_permission };
            }

            return new Sistema.Sistema.positionWrapper() { code = "200", message = "ok", posizione = posizione };
        }

        /// <summary>
        /// Users have no map pin; this returns null.
        /// </summary>
        public override view_PinHangover getPin()
        {
            return null;
        }
        /// <summary>
        /// Sorts the list in place, so later readers of recensioni also see it sorted.
        /// </summary>
        public List<Recensione> getRecensioni()
        {
            if (recensioni != null)
            {
                recensioni.Sort();   
                return recensioni;
            }
            return new List<Recensione>();
        }

        /// <summary>
        /// Collects each distinct event, taken from the user's tickets, that has ended by the
        /// current system time and for which the review button allows a new review.
        /// </summary>
        public List<Evento> getEventiDaRecensire()
        {
            var output = new List<Evento>();
            foreach (var biglietto in biglietti)
            {
                var evento_biglietto = biglietto.Evento;
                if (evento_biglietto.isFinito(Sistema.Sistema.Instance.getData()))
                {
                    if (evento_biglietto.getTestoButtoneRecensione(this).canWriteReview)
                    {
                        if (!output.Contains(evento_biglietto))
                        {
                            output.Add(evento_biglietto);
                        }
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// Creates the list when it is null, so the first review can be added.
        /// </summary>
        public void aggiungiRecensione(Recensione recensione)
        {
            if (recensioni == null)
            {
                recensioni = new List<Recensione>();
            }
            recensioni.Add(recensione);
        }

        /// <summary>
        /// A null status is ignored. A status that differs from the current one replaces it and,
        /// after a one-second delay, shows a promotion popup for three seconds. The same status
        /// again changes nothing.
        /// </summary>
        public async Task setStatus(string status)
        {
            if(status == null)
            {
                return;
            }
            if (this.status == null || !this.status.Equals(status))
            {
                this.status = status;

                await Task.Delay(1000);
                await App.menu.Navigation.PushPopupAsync(new p_Warning(AppResources.lbl_promotion + " " + status, 3), true);
            }
        }

        /// <summary>
        /// Does nothing for a user with no ID or without notification permission. The token upload
        /// runs only when token is non-null.
        /// </summary>
        public async Task refreshUserTokeAsync()
        {
            if (ID == null)
            {
                return;
            }
            var wrapper = await Sistema.Sistema.Instance.autorizzaAsync(Sistema.Sistema.enum_Autorizzazione.NOTIFICHE);
            if (!wrapper.isSuccessFull())
            {
                return;
            }
            string path = "Utenti/" + ID + "/token";
            if (token != null)
            {
                await Hangover.PersistanceStorage.PersistanceStorage.Instance.caricaOggettoAsync(path, token);
            }
        }

        /// <summary>
        /// Posts utente's profile under this user's ID. On success it copies the profile fields
        /// from utente into this instance. Relationships and email are not touched, and the store's
        /// code and message are passed back unchanged.
        /// </summary>
        public async Task<uploadObjectWrapper> aggiornaUtenteAsync(Utente utente)
        {
            string user = JsonConvert.SerializeObject(new Dictionary<string, object>()
                    {
                        {ID, new wrapperUtente(utente) }
                    });

            utentiWrapper profiloWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.updateUtenteAsync(user);
            if (profiloWrapper.isSuccessFull())
            {
                Nome = utente.Nome;
                Cognome = utente.Cognome;
                Sesso = utente.Sesso;
                url_immagine = utente.url_immagine;
                Regione = utente.Regione;
                Citta = utente.Citta;
                Cellulare = utente.Cellulare;
                DataDiNascita = utente.DataDiNascita;
                Privacy = utente.Privacy;
                status = utente.status;
            }

            return new uploadObjectWrapper()
            {
                code = profiloWrapper.code,
                message = profiloWrapper.message
            };

        }

        /// <summary>
        /// Uploads the image to a fixed path, so each new picture replaces the last one. The new
        /// URL is set locally before the profile update, so a failed update leaves url_immagine
        /// changed but not saved.
        /// </summary>
        public async Task<uploadObjectWrapper> aggiornaImmagineProfiloAsync(MediaFile immagine)
        {
            uploadImmageWrapper wrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.caricaImmagineAsync("Utenti/" + ID + "/ImmagineProfilo/ImmagineProfilo", immagine.GetStream());
            if (!wrapper.isSuccessFull())
            {
                return new uploadObjectWrapper() { code = "500", message = wrapper.message };
            }
            url_immagine = wrapper.immageUrl;

            return await aggiornaUtenteAsync(this);
        }

        /// <summary>
        /// Distinct events from the user's tickets, minus those already over by the current system
        /// time. The empty case returns early.
        /// </summary>
        public List<Evento> getEventiPartecipante()
        {
            if (biglietti.Count == 0)
            {
                return new List<Evento>();
            }
            
            List<Evento> output = new List<Evento>();
            foreach (Biglietto biglietto in biglietti)
            {
                if (!output.Contains(biglietto.Evento))
                {
                    output.Add(biglietto.Evento);
                }
            }
            return output.Where(evento => !evento.isFinito(Sistema.Sistema.Instance.getData())).ToList();
        }

        /// <summary>
        /// True for a ticket of any type for the event, including lists, presales and special
        /// tickets.
        /// </summary>
        public bool hasUserIngresso(Evento evento)
        {
            foreach (var biglietto in biglietti)
            {
                if (biglietto.IDEvento.Equals(evento.ID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches only tickets whose Tipo is "Lista", as created by aggiungiListaAsync.
        /// </summary>
        public bool hasUserLista(Evento evento)
        {
            foreach (var biglietto in biglietti)
            {
                if (biglietto.IDEvento.Equals(evento.ID) && biglietto.Tipo == "Lista")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches only tickets whose Tipo is "Prevendita", as created by acquistaPrevendita.
        /// </summary>
        public bool hasUserPrevendita(Evento evento)
        {
            foreach (var biglietto in biglietti)
            {
                if (biglietto.IDEvento.Equals(evento.ID) && biglietto.Tipo == "Prevendita")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only special tickets carry IDBigliettoSpeciale, so the null check skips the other ticket
        /// types.
        /// </summary>
        public bool hasUserSpeciale(BigliettoSpeciale speciale)
        {
            foreach (var biglietto in biglietti)
            {
                if (biglietto.IDBigliettoSpeciale != null && biglietto.IDBigliettoSpeciale.Equals(speciale.ID))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A free presale is the same flow with no card. It relies on getPrezzo returning 0 for
        /// this user; otherwise the payment path runs with a null card.
        /// </summary>
        public async Task<uploadTicketWrapper> ottieniPrevenditaGratuitaAsync(PrezzoEvento prezzo)
        {
            return await acquistaPrevendita(prezzo, null);
        }

        /// <summary>
        /// The price is computed for this user. A price of 0 posts the ticket directly. Any other
        /// price goes through Pagamento, which returns the ticket ID. Either way the ticket gets
        /// its ID before being added locally and to the price's buyers.
        /// </summary>
        public async Task<uploadTicketWrapper> acquistaPrevendita(PrezzoEvento prezzo, Pagamento.cardWrapper cardWrapper)
        {
            Biglietto nuovoPrezzo = new Biglietto()
            {
                Tipo = "Prevendita",
                IDEvento = prezzo.evento.ID,
                IDLocale = prezzo.evento.Locale,
                IDPrezzo = prezzo.ID,
                IDUtente = App.getCorrente().ID,
                Locale = prezzo.evento.localeAssociato,
                Evento = prezzo.evento,
                Prezzo = prezzo
            };
            if (prezzo.getPrezzo(this) == 0)
            {
                uploadTicketWrapper caricaWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.postBiglietto(nuovoPrezzo);

                if (!caricaWrapper.isSuccessFull())
                {
                    return new uploadTicketWrapper() { code = "500", message = caricaWrapper.message };
                }
                nuovoPrezzo.ID = caricaWrapper.getIdBiglietto();
            }
            else
            {
                Pagamento.esitoPagamentoWrapper pagamento = await Pagamento.Instance.acquistaPrevendita(nuovoPrezzo, cardWrapper);

                if (!pagamento.isSuccessFull())
                {
                    return new uploadTicketWrapper() { code = "500", message = pagamento.message };
                }
                nuovoPrezzo.ID = pagamento.getIdBiglietto();
            }
            aggiungiPrevendita(nuovoPrezzo);
            return new uploadTicketWrapper() { code = "200", message = "ok" };
        }

        /// <summary>
        /// Special tickets always go through payment, even when the price is zero. An analytics
        /// event is logged only after payment succeeds.
        /// </summary>
        public async Task<uploadTicketWrapper> acquistaBigliettoSpeciale(BigliettoSpeciale speciale, Pagamento.cardWrapper cardWrapper)
        {
            Biglietto nuovoBiglietto = new Biglietto()
            {
                Tipo = "Speciale",
                IDEvento = speciale.evento.ID,
                IDLocale = speciale.evento.Locale,
                IDBigliettoSpeciale = speciale.ID,
                IDUtente = App.getCorrente().ID,
                Locale = speciale.evento.localeAssociato,
                Evento = speciale.evento,
                BigliettoSpeciale = speciale
            };
            Pagamento.esitoPagamentoWrapper pagamento = await Pagamento.Instance.acquistaBigliettoSpeciale(nuovoBiglietto, cardWrapper);
            if (!pagamento.isSuccessFull())
            {
                return new uploadTicketWrapper() { code = "500", message = pagamento.message };
            }
            nuovoBiglietto.ID = pagamento.getIdBiglietto();

            Hangover.PersistanceStorage.PersistanceStorage.Instance.generaEvento("bigliettoSpecialeAcquistato", new Dictionary<string, string>()
                {
                    { "userID", App.getCorrente().ID },
                    { "date", Sistema.Sistema.Instance.getData().ToString() },
                    { "event", speciale.evento.NomeEvento + " " + speciale.evento.ID },
                    { "biglietto", speciale.descrizione + " " + speciale.prezzo.ToString() }
                });

            aggiungiBigliettoSpecialeAcquistato(nuovoBiglietto);

            return new uploadTicketWrapper() { code = "200", message = "ok" };
        }

        /// <summary>
        /// A reservation is posted without payment under Tipo "SpecialePrenotato" and adds this
        /// user to the special ticket's reservers, not its buyers.
        /// </summary>
        public async Task<uploadTicketWrapper> prenotaBigliettoSpecialeAsync(BigliettoSpeciale speciale)
        {
            Biglietto nuovoBiglietto = new Biglietto()
            {
                Tipo = "SpecialePrenotato",
                IDEvento = speciale.evento.ID,
                IDLocale = speciale.evento.Locale,
                IDBigliettoSpeciale = speciale.ID,
                IDUtente = App.getCorrente().ID,
                Locale = speciale.evento.localeAssociato,
                Evento = speciale.evento,
                BigliettoSpeciale = speciale
            };
            uploadTicketWrapper ticketWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.postBiglietto(nuovoBiglietto);

            if (!ticketWrapper.isSuccessFull())
            {
                return new uploadTicketWrapper() { code = "500", message = ticketWrapper.message };
            }
            nuovoBiglietto.ID = ticketWrapper.getIdBiglietto();

            Hangover.PersistanceStorage.PersistanceStorage.Instance.generaEvento("bigliettoSpecialePrenotato", new Dictionary<string, string>()
                {
                    { "userID", App.getCorrente().ID },
                    { "date", Sistema.Sistema.Instance.getData().ToString() },
                    { "event", speciale.evento.NomeEvento + " " + speciale.evento.ID },
                    { "biglietto", speciale.descrizione + " " + speciale.prezzo.ToString() }
                });

            aggiungiBigliettoSpecialePrenotato(nuovoBiglietto);

            return new uploadTicketWrapper() { code = "200", message = "ok" };

        }
        /// <summary>
        /// Posts a "Lista" ticket, then adds this user to the event's list and the ticket to
        /// biglietti. The store's wrapper is returned as is on both failure and success.
        /// </summary>
        public async Task<uploadTicketWrapper> aggiungiListaAsync(Evento evento)
        {
            Biglietto nuovoPrezzo = new Biglietto()
            {
                Tipo = "Lista",
                IDEvento = evento.ID,
                IDLocale = evento.Locale,
                IDUtente = App.getCorrente().ID,
                Locale = evento.localeAssociato,
                Evento = evento
            };
            uploadTicketWrapper caricaWrapper = await Hangover.PersistanceStorage.PersistanceStorage.Instance.postBiglietto(nuovoPrezzo);

            if (!caricaWrapper.isSuccessFull())
            {
                return caricaWrapper;
            }
            nuovoPrezzo.ID = caricaWrapper.getIdBiglietto();

            Hangover.PersistanceStorage.PersistanceStorage.Instance.generaEvento("aggiuntoLista", new Dictionary<string, string>()
                {
                    { "userID", App.getCorrente().ID },
                    { "date", Sistema.Sistema.Instance.getData().ToString() },
                    { "event", evento.NomeEvento + " " + evento.ID }
                });

            evento.aggiungiUtenteLista(this);
            biglietti.Add(nuovoPrezzo);
            App.menu.mostraAvvisoBiglietto();
            return caricaWrapper;
        }

        /// <summary>
        /// Shared by both presale paths: it records the ticket locally, adds this user to the
        /// price's buyers and shows the ticket notice.
        /// </summary>
        private void aggiungiPrevendita(Biglietto biglietto)
        {
            this.biglietti.Add(biglietto);
            biglietto.Prezzo.aggiungiAcquirente(this);
            App.menu.mostraAvvisoBiglietto();
        }

        /// <summary>
        /// Used once the payment has returned a ticket ID; it adds this user to the special
        /// ticket's buyers.
        /// </summary>
        private void aggiungiBigliettoSpecialeAcquistato(Biglietto biglietto)
        {
            this.biglietti.Add(biglietto);
            biglietto.BigliettoSpeciale.aggiungiAcquirente(this);
            App.menu.mostraAvvisoBiglietto();
        }

        /// <summary>
        /// Same as the purchase helper, but it registers this user as a reserver.
        /// </summary>
        private void aggiungiBigliettoSpecialePrenotato(Biglietto biglietto)
        {
            this.biglietti.Add(biglietto);
            biglietto.BigliettoSpeciale.aggiungiPrenotante(this);
            App.menu.mostraAvvisoBiglietto();
        }
        /// <summary>
        /// Equality is by ID alone, so two users with null IDs compare equal. List Contains and
        /// Remove in this class depend on this.
        /// </summary>
        public override bool Equals(object obj)
        {
            var utente = obj as Utente;
            return utente != null && ID == utente.ID;
        }

        /// <summary>
        /// Hash from the ID, consistent with Equals; it needs a non-null ID.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
        /// <summary>
        /// Orders by Nome, then Cognome, and treats a null other as equal. It expects Nome and
        /// Cognome to be non-null on this instance.
        /// </summary>
        public int CompareTo(Utente other)
        {
            if (other != null)
            {
                int output = Nome.CompareTo(other.Nome);
                if (output == 0)
                {
                    output = Cognome.CompareTo(other.Cognome);
                }
                return output;
            }
            return 0;
        }
        /// <summary>
        /// Copies profile fields and the ID from u and ignores null. Relationship lists and
        /// statusDB are left unchanged.
        /// </summary>
        public void copia(Utente u)
        {
            if (u != null)
            {
                Nome = u.Nome;
                Cognome = u.Cognome;
                Cellulare = u.Cellulare;
                DataDiNascita = u.DataDiNascita;
                url_immagine = u.url_immagine;
                email = u.email;
                password = u.password;
                Privacy = u.Privacy;
                Regione = u.Regione;
                Citta = u.Citta;
                Sesso = u.Sesso;
                status = u.status;
                ID = u.ID;
            }
        }

        /// <summary>
        /// Store node for this user, the same root that refreshUserTokeAsync and
        /// aggiornaImmagineProfiloAsync write under.
        /// </summary>
        public override String getPath()
        {
            return "Utenti/" + ID;
        }
    }
}

/*
 * Reads and writes the app's data through one static instance: Firebase Realtime Database nodes
 * through FirebaseClient, email accounts through Firebase Auth, images through Firebase Storage,
 * and one HTTP GET to the REST base. Public methods return a persistanceStorageWrapper subclass
 * with code "200" on success and, when they catch an exception, "500" with a localized text from
 * errore, so callers check isSuccessFull instead of catching. Reads go through leggiAsync and
 * cercaAsync. The genera helpers then fill each wrapper from the relation nodes keyed by its ID
 * and hand it to generaOggetto. Opening a session sets sessione and the static FirebaseToken,
 * which every database and storage client built here reads through token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Storage;
using Hangover.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Hangover.PersistanceStorage
{
    /// <summary>
    /// The app's data layer: the Firebase database, sign-in and storage, and the REST functions of
    /// the backend. Objects are read back from the nodes the model writes; the relations kept in
    /// other nodes (tickets, favourites, reviews, visits) are joined in while reading.
    /// </summary>
    public class PersistanceStorage
    {
        /// <summary>
        /// Built in the static constructor after URL is assigned, so the instance is ready the
        /// first time the class is used.
        /// </summary>
        private static readonly PersistanceStorage instance;
        public static PersistanceStorage Instance { get { return instance; } }

        /// <summary>
        /// Passed to FirebaseConfig each time an auth provider is built here or by the Facebook
        /// sign-in.
        /// </summary>
        public static string APIKEY = "hangover-api-key";

        private static string url;

        /// <summary>
        /// Base address of the backend (database, sign-in and storage).
        /// </summary>
        public static string URL
        {
            get { return url; }
            set
            {
                url = value;
                // Keeps FirebaseConfig.Server in step with url, so assigning URL moves the server
                // FirebaseConfig holds as well.
                FirebaseConfig.Server = value;
            }
        }

        public static string URLREST => URL + "rest";

        /// <summary>
        /// Read by token for every database and storage request. Until a session is opened, token
        /// yields a null token.
        /// </summary>
        public static Task<string> FirebaseToken { get; set; }

        /// <summary>
        /// The current Firebase Auth link. apriSessione sets it, and so does the Facebook sign-in.
        /// Its User.LocalId is the signed-in user's ID.
        /// </summary>
        public FirebaseAuthLink sessione;

        static PersistanceStorage()
        {
            // The HANGOVER_SERVER environment variable overrides the backend address. URL is
            // assigned before the instance is created, so FirebaseConfig.Server is set first.
            URL = Environment.GetEnvironmentVariable("HANGOVER_SERVER") ?? "http://127.0.0.1:5080/";
            instance = new PersistanceStorage();
        }

        #region wrapper

        /// <summary>
        /// code is compared as the string "200". Any other value, including a code passed through
        /// from elsewhere, counts as failure, and message explains it.
        /// </summary>
        public class persistanceStorageWrapper
        {
            public string code;
            public string message;

            public bool isSuccessFull()
            {
                return code == "200";
            }
        }

        public class utenteWrapper : persistanceStorageWrapper
        {
            public Utente user;
        }

        public class dataWrapper : persistanceStorageWrapper
        {
            public long data;
        }

        public class statusWrapper : persistanceStorageWrapper
        {
            public statoServizio data;
        }

        public class statoServizio
        {
            public bool online;
            public string reason;
            public string versione;

            /// <summary>
            /// The app is up to date when its version is at least the one the service asks for.
            /// </summary>
            public bool isAppUpdated()
            {
                return versione == null || new Version(versione) <= typeof(PersistanceStorage).Assembly.GetName().Version;
            }
        }

        public class userstatusWrapper : persistanceStorageWrapper
        {
            /// <summary>
            /// Keyed by the number of reviews a level needs, as livelliAsync reads it.
            /// </summary>
            public Dictionary<int, string> data;
        }

        public class authenticationWrapper : persistanceStorageWrapper
        {
            public string userID;
            public bool shouldUpdateApp;
        }

        public class utentiWrapper : persistanceStorageWrapper
        {
            public Dictionary<string, Utente> data;
            /// <summary>
            /// data is set only on success, so call these getters only after isSuccessFull.
            /// </summary>
            public List<Utente> getUtenti() => data.Values.ToList();
            public Dictionary<string, Utente> getDizionarioUtenti() => data;
        }

        public class localiWrapper : persistanceStorageWrapper
        {
            public Dictionary<string, Locale> data;
            public List<Locale> getLocali() => data.Values.ToList();
            public Dictionary<string, Locale> getDizionarioLocali() => data;
        }

        public class eventiWrapper : persistanceStorageWrapper
        {
            public Dictionary<string, Evento> data;
            public List<Evento> getEventi() => data.Values.ToList();
            public Dictionary<string, Evento> getDizionarioEventi() => data;
        }

        public class ricercaWrapper : persistanceStorageWrapper
        {
            /// <summary>
            /// Starts as an empty list, so a failed search still hands back a list instead of null.
            /// </summary>
            public List<Evento> data = new List<Evento>();
            public List<Evento> getEventiTrovati() => data;
        }

        public class bigliettiWrapper : persistanceStorageWrapper
        {
            /// <summary>
            /// Keyed by the child key each ticket has under the user's Biglietto node.
            /// </summary>
            public Dictionary<string, Biglietto.wrapperBiglietto> data;
        }

        public class notizieWrapper : persistanceStorageWrapper
        {
            public Dictionary<string, Notizia.wrapperNotizia> data;
        }

        public class uploadTicketWrapper : persistanceStorageWrapper
        {
            /// <summary>
            /// The key Firebase generated when postBiglietto pushed the ticket.
            /// </summary>
            public string ID;
            public string getIdBiglietto() => ID;
        }

        public class recensioneWrapper : persistanceStorageWrapper
        {
            public string ID;
            /// <summary>
            /// The level postRecensione moved the author to. It is null when no threshold is at or
            /// below the author's review count.
            /// </summary>
            public string status;
            public string getID() => ID;
            public string getStatus() => status;
        }

        public class uploadObjectWrapper : persistanceStorageWrapper
        {
        }

        public class deleteObjectWrapper : persistanceStorageWrapper
        {
        }

        public class confirmAmiciziaWrapper : persistanceStorageWrapper
        {
        }

        public class statoAmiciziaWrapper : persistanceStorageWrapper
        {
            /// <summary>
            /// On a failed result this keeps the default value 0, which is nessuna.
            /// </summary>
            public Hangover.Enum.enum_statoAmicizia data;
            public Hangover.Enum.enum_statoAmicizia getEnum() => data;
        }

        public class uploadImmageWrapper : persistanceStorageWrapper
        {
            /// <summary>
            /// The download URL that storage returns after the upload.
            /// </summary>
            public string immageUrl;
        }

        #endregion

        #region accesso ai nodi

        /// <summary>
        /// One HttpClient shared by every REST call, instead of one per request.
        /// </summary>
        private static readonly HttpClient http = new HttpClient();

        /// <summary>
        /// Each use builds a new client from the current URL, with token as its auth factory.
        /// </summary>
        private FirebaseClient database => new FirebaseClient(URL, new FirebaseOptions() { AuthTokenAsyncFactory = token });

        /// <summary>
        /// Falls back to a completed task of null when no session has set FirebaseToken.
        /// </summary>
        private static Task<string> token() => FirebaseToken ?? Task.FromResult<string>(null);

        /// <summary>
        /// The children of a node by key; none when the node is missing.
        /// </summary>
        private async Task<Dictionary<string, T>> leggiAsync<T>(string path)
        {
            // Each child key becomes a dictionary key and each child value is deserialized as T,
            // so T must match the stored shape.
            return (await database.Child(path).OnceAsync<T>()).ToDictionary(figlio => figlio.Key, figlio => figlio.Object);
        }

        /// <summary>
        /// The children of a node whose field campo equals valore.
        /// </summary>
        private async Task<Dictionary<string, T>> cercaAsync<T>(string path, string campo, string valore)
        {
            // A server-side query, used to find reviews by IDUtente or IDEvento and events by
            // Locale.
            return (await database.Child(path).OrderBy(campo).EqualTo(valore).OnceAsync<T>()).ToDictionary(figlio => figlio.Key, figlio => figlio.Object);
        }

        private async Task<List<string>> chiaviAsync(string path)
        {
            // Only the keys are kept. The values are read as object and dropped, which gives for
            // example the club IDs under LocaliPreferiti/{uid}.
            return (await leggiAsync<object>(path)).Keys.ToList();
        }

        private async Task<Dictionary<long, string>> visiteAsync(string path)
        {
            // Visit keys are numbers stored as key strings: "42" becomes 42. A key that is not a
            // whole number makes long.Parse throw, and the public caller reports that as 500.
            return (await leggiAsync<string>(path)).ToDictionary(visita => long.Parse(visita.Key), visita => visita.Value);
        }

        private async Task<Dictionary<int, string>> livelliAsync()
        {
            // Reads the whole LivelliUtente node as one dictionary. A missing node becomes an
            // empty table.
            return await database.Child("LivelliUtente").OnceSingleAsync<Dictionary<int, string>>() ?? new Dictionary<int, string>();
        }

        private static List<string> unisci(List<string> salvati, IEnumerable<string> trovati)
        {
            // Union keeps the stored order first and drops duplicates: [a,b] with [b,c] gives
            // [a,b,c]. A null stored list counts as empty.
            return (salvati ?? new List<string>()).Union(trovati).ToList();
        }

        private static string errore(Exception ex)
        {
            // Known Firebase Auth reasons map to localized texts. Any other reason, and any other
            // exception, falls through to the generic description followed by the exception
            // message.
            if (ex is FirebaseAuthException auth)
            {
                switch (auth.Reason)
                {
                    case AuthErrorReason.InvalidEmailAddress: return AppResources.error_no_valid_email;
                    case AuthErrorReason.UnknownEmailAddress: return AppResources.error_no_account_to_credential;
                    case AuthErrorReason.MissingEmail: return AppResources.error_no_email;
                    case AuthErrorReason.MissingPassword: return AppResources.error_no_password;
                    case AuthErrorReason.WeakPassword: return AppResources.error_no_valid_password;
                    case AuthErrorReason.EmailExists: return "Esiste già un account con questa e-mail.";
                }
            }
            return AppResources.lbl_error_description + ex.Message;
        }

        private void apriSessione(FirebaseAuthLink link)
        {
            // Both are set together: sessione supplies the user ID, and FirebaseToken supplies the
            // token every client sends.
            sessione = link;
            FirebaseToken = Task.FromResult(link.FirebaseToken);
        }

        /// <summary>
        /// Users with the keys of their relations: blocked users, favourite clubs, news, tickets,
        /// reviews, visits and the level table. Friends and clubs they work for are kept in the
        /// user node.
        /// </summary>
        private async Task<Dictionary<string, Utente>> generaUtentiAsync(IEnumerable<string> ids)
        {
            var output = new Dictionary<string, Utente>();
            // Nulls and duplicate IDs are skipped, so each user node is read once.
            foreach (string id in ids.Where(id => id != null).Distinct())
            {
                Utente.wrapperUtente wrapper = await database.Child("Utenti/" + id).OnceSingleAsync<Utente.wrapperUtente>();
                // A missing user node is left out, so the result can hold fewer entries than ids.
                if (wrapper == null)
                    continue;
                // Friends come from the user node itself. A missing list becomes empty.
                wrapper.amici = wrapper.amici ?? new List<string>();
                // Each relation below lives in its own node keyed by the user ID. Reviews are the
                // exception: they are found by querying Recensione on IDUtente.
                wrapper.bloccati = await chiaviAsync("ListaBlocco/" + id);
                wrapper.preferiti = await chiaviAsync("LocaliPreferiti/" + id);
                wrapper.notizie = await leggiAsync<Notizia.wrapperNotizia>("Notizie/" + id);
                wrapper.biglietti = await leggiAsync<Biglietto.wrapperBiglietto>("Biglietto/" + id);
                wrapper.recensioni = await cercaAsync<Recensione.wrapperRecensione>("Recensione", "IDUtente", id);
                wrapper.visite = await visiteAsync("VisiteUtenti/" + id);
                // The level table is read again for every user in the batch.
                wrapper.nextStatus = await livelliAsync();
                output[id] = wrapper.generaOggetto(id);
            }
            return output;
        }

        /// <summary>
        /// Clubs with the users that follow them, their events and their visits.
        /// </summary>
        private async Task<Dictionary<string, Locale>> generaLocaliAsync(Dictionary<string, Locale.wrapperLocale> wrappers)
        {
            var output = new Dictionary<string, Locale>();
            // An empty batch returns at once, without reading the whole LivelliUtente node.
            if (wrappers.Count == 0)
                return output;
            // Read once for the whole batch. It maps each user ID to the club IDs that user
            // favourites.
            var preferiti = await leggiAsync<Dictionary<string, object>>("LocaliPreferiti");
            foreach (var locale in wrappers)
            {
                // A user follows the club when the club ID is a key under that user's entry.
                // {u1:{L1:…}, u2:{L2:…}} gives [u1] for L1.
                locale.Value.preferiscono = preferiti.Where(utente => utente.Value.ContainsKey(locale.Key)).Select(utente => utente.Key).ToList();
                // Only the keys of the matching events are kept.
                locale.Value.eventi = (await cercaAsync<object>("Evento", "Locale", locale.Key)).Keys.ToList();
                locale.Value.visite = await visiteAsync("VisiteLocali/" + locale.Key);
                output[locale.Key] = locale.Value.generaOggetto(locale.Key);
            }
            return output;
        }

        /// <summary>
        /// Events with their prices, special tickets, reviews and visits. The users on the list,
        /// the buyers and the participants (kept in the nodes) are joined with the holders of the
        /// tickets, and the counters and the seats left follow from them.
        /// </summary>
        private async Task<Dictionary<string, Evento>> generaEventiAsync(Dictionary<string, Evento.wrapperEvento> wrappers)
        {
            var output = new Dictionary<string, Evento>();
            if (wrappers.Count == 0)
                return output;
            // Every ticket of every user is read once and flattened into pairs of owner ID and
            // ticket, so each event below filters in memory instead of querying again.
            var biglietti = (await leggiAsync<Dictionary<string, Biglietto.wrapperBiglietto>>("Biglietto"))
                .SelectMany(utente => utente.Value.Values.Select(biglietto => new { utente = utente.Key, biglietto }))
                .ToList();
            foreach (var evento in wrappers)
            {
                Evento.wrapperEvento wrapper = evento.Value;
                var ingressi = biglietti.Where(b => b.biglietto.IDEvento == evento.Key).ToList();

                // Holders of a Lista ticket are joined to the stored list.
                wrapper.lista = unisci(wrapper.lista, ingressi.Where(b => b.biglietto.Tipo == "Lista").Select(b => b.utente));
                // Every ticket holder for the event counts as a participant, whatever the ticket
                // type.
                wrapper.partecipanti = unisci(wrapper.partecipanti, ingressi.Select(b => b.utente));
                wrapper.prezzi = await leggiAsync<PrezzoEvento.wrapperPrezzoEvento>("Prezzo/" + evento.Key);
                // Each price receives the holders of tickets whose IDPrezzo names it.
                foreach (var prezzo in wrapper.prezzi)
                    prezzo.Value.utenti = unisci(prezzo.Value.utenti, ingressi.Where(b => b.biglietto.IDPrezzo == prezzo.Key).Select(b => b.utente));
                wrapper.speciali = await leggiAsync<BigliettoSpeciale.bigliettoSpecialeWrapper>("Speciale/" + evento.Key);
                foreach (var speciale in wrapper.speciali)
                {
                    var possessori = ingressi.Where(b => b.biglietto.IDBigliettoSpeciale == speciale.Key).ToList();
                    speciale.Value.acquistati = unisci(speciale.Value.acquistati, possessori.Where(b => b.biglietto.Tipo == "Speciale").Select(b => b.utente));
                    speciale.Value.prenotati = unisci(speciale.Value.prenotati, possessori.Where(b => b.biglietto.Tipo == "SpecialePrenotato").Select(b => b.utente));
                    // numero goes down by the bought and reserved holders, so it ends as the
                    // places left. For example, 50 with 3 bought and 2 reserved gives 45. It
                    // always starts from the freshly read node value.
                    speciale.Value.numero -= speciale.Value.acquistati.Count + speciale.Value.prenotati.Count;
                }
                // The counters are taken after the unions, so they include ticket holders.
                // nPrevendita sums over prices, so a user who holds two prices is counted twice.
                wrapper.nLista = wrapper.lista.Count;
                wrapper.nPrevendita = wrapper.prezzi.Values.Sum(prezzo => prezzo.utenti.Count);
                wrapper.nPartecipanti = wrapper.partecipanti.Count;
                wrapper.recensioni = await cercaAsync<Recensione.wrapperRecensione>("Recensione", "IDEvento", evento.Key);
                // Average throws on an empty sequence, so media is set only when there are
                // reviews. Otherwise it keeps the value read from the node.
                if (wrapper.recensioni.Count > 0)
                    wrapper.media = wrapper.recensioni.Values.Average(recensione => recensione.voto);
                wrapper.visite = await visiteAsync("VisiteEventi/" + evento.Key);
                output[evento.Key] = wrapper.generaOggetto(evento.Key);
            }
            return output;
        }

        private async Task<Dictionary<string, Evento.wrapperEvento>> leggiEventiAsync(IEnumerable<string> ids)
        {
            var output = new Dictionary<string, Evento.wrapperEvento>();
            // Nulls and repeated IDs are skipped and missing event nodes are dropped, so an ID
            // that appears in many tickets is read once.
            foreach (string id in ids.Where(id => id != null).Distinct())
            {
                Evento.wrapperEvento wrapper = await database.Child("Evento/" + id).OnceSingleAsync<Evento.wrapperEvento>();
                if (wrapper != null)
                    output[id] = wrapper;
            }
            return output;
        }

        private static double distanza(Xamarin.Essentials.Location posizione, double latitudine, double longitudine)
        {
            // Distance in kilometres between the node's coordinates and posizione.
            return Xamarin.Essentials.Location.CalculateDistance(new Xamarin.Essentials.Location(latitudine, longitudine), posizione, Xamarin.Essentials.DistanceUnits.Kilometers);
        }

        #endregion

        #region servizio

        public async Task<dataWrapper> getDataAsync()
        {
            try
            {
                HttpResponseMessage risposta = await http.GetAsync(URLREST + "/getData");
                // A non-success HTTP status throws here and is reported as 500.
                risposta.EnsureSuccessStatusCode();
                // The body is deserialized as the whole wrapper, so code, message and data all
                // come from the server.
                return JsonConvert.DeserializeObject<dataWrapper>(await risposta.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                return new dataWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// When the state cannot be read, the service counts as offline with the error as reason.
        /// </summary>
        public async Task<statusWrapper> getStatoServizioAsync()
        {
            try
            {
                // A missing StatoServizio node is turned into an exception, so it takes the
                // offline path below.
                statoServizio stato = await database.Child("StatoServizio").OnceSingleAsync<statoServizio>() ?? throw new InvalidOperationException(AppResources.lbl_no_data);
                // code is "200" even when the service is offline. Callers read data.online, and in
                // that case message carries the reason.
                return new statusWrapper() { code = "200", message = stato.online ? "ok" : stato.reason, data = stato };
            }
            catch (Exception ex)
            {
                // data is set on this path too, so autoLogin can read data.online without a null
                // check.
                return new statusWrapper() { code = "500", message = errore(ex), data = new statoServizio() { online = false, reason = errore(ex) } };
            }
        }

        /// <summary>
        /// The level table: reviews needed for each level.
        /// </summary>
        public async Task<userstatusWrapper> getUserStatus()
        {
            try
            {
                return new userstatusWrapper() { code = "200", message = "ok", data = await livelliAsync() };
            }
            catch (Exception ex)
            {
                return new userstatusWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// Records an analytics event; callers do not wait for it.
        /// </summary>
        public async void generaEvento(string nome, Dictionary<string, string> dati)
        {
            try
            {
                // PostAsync stores dati under a new generated key of Analytics/{nome}. Any failure
                // is ignored, since the caller has no task to observe.
                await database.Child("Analytics/" + nome).PostAsync(dati);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region autenticazione

        public async Task<authenticationWrapper> creaCredenzialiUtenteAsync(string email, string password)
        {
            try
            {
                // On success the new account's session becomes current, so later requests run as
                // this user.
                apriSessione(await new FirebaseAuthProvider(new FirebaseConfig(APIKEY)).CreateUserWithEmailAndPasswordAsync(email, password));
                return new authenticationWrapper() { code = "200", message = "ok", userID = sessione.User.LocalId };
            }
            catch (Exception ex)
            {
                return new authenticationWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<authenticationWrapper> inviaPasswordResetAsync(string email)
        {
            try
            {
                // Sends the reset mail without opening or changing any session.
                await new FirebaseAuthProvider(new FirebaseConfig(APIKEY)).SendPasswordResetEmailAsync(email);
                return new authenticationWrapper() { code = "200", message = "ok" };
            }
            catch (Exception ex)
            {
                return new authenticationWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// The signed-in user with his relations resolved; user is null when the account has no
        /// user node.
        /// </summary>
        public async Task<utenteWrapper> identificaUtenteAsync(string uid)
        {
            try
            {
                // Uses generaUtentiAsync with a single ID, so the user comes back with its
                // relations filled. FirstOrDefault gives null when the node is missing.
                Utente utente = (await generaUtentiAsync(new List<string>() { uid })).Values.FirstOrDefault();
                if (utente != null)
                {
                    // The user then resolves its own keys into objects. If that fails, its code
                    // and message are returned as they are and user stays null.
                    var relazioni = await utente.getInformazioniFromNodiAsync();
                    if (!relazioni.isSuccessFull())
                        return new utenteWrapper() { code = relazioni.code, message = relazioni.message };
                }
                // A missing user node still answers "200" with user null. Facebook.login turns
                // that into 404.
                return new utenteWrapper() { code = "200", message = "ok", user = utente };
            }
            catch (Exception ex)
            {
                return new utenteWrapper() { code = "500", message = errore(ex) };
            }
        }

        #endregion

        #region utenti

        public Task<utentiWrapper> postUtenteAsync(string json)
        {
            // Creating a user and updating one are the same patch.
            return updateUtenteAsync(json);
        }

        /// <summary>
        /// json is {uid: profile}; only the fields that are set are written, so the rest of the
        /// stored user stays.
        /// </summary>
        public async Task<utentiWrapper> updateUtenteAsync(string json)
        {
            try
            {
                // Each top-level property name is one user ID. A value that is not an object makes
                // the cast throw, and the method returns 500.
                foreach (var utente in JObject.Parse(json).Properties())
                {
                    // Null fields are dropped before PatchAsync, so they leave the stored value
                    // alone. {"u1":{"nome":"A","status":null}} writes only nome under Utenti/u1.
                    var campi = new JObject(((JObject)utente.Value).Properties().Where(campo => campo.Value.Type != JTokenType.Null));
                    await database.Child("Utenti/" + utente.Name).PatchAsync(campi);
                }
                return new utentiWrapper() { code = "200", message = "ok" };
            }
            catch (Exception ex)
            {
                return new utentiWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<utentiWrapper> getUtentiFromIdAsync(List<string> ids)
        {
            try
            {
                return new utentiWrapper() { code = "200", message = "ok", data = await generaUtentiAsync(ids) };
            }
            catch (Exception ex)
            {
                return new utentiWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// askUid accepts the request of uid: each becomes a friend of the other, and uid is told.
        /// </summary>
        public async Task<confirmAmiciziaWrapper> setAmiciziaUtentiAsync(string askUid, string uid)
        {
            try
            {
                // Runs once per direction, so each user's amici list gets the other user.
                foreach (var coppia in new[] { new[] { askUid, uid }, new[] { uid, askUid } })
                {
                    // This is a read-modify-write of the whole list: the ID is added only when it
                    // is absent, and the full list is then written back with PutAsync.
                    var amici = await database.Child("Utenti/" + coppia[0] + "/amici").OnceSingleAsync<List<string>>() ?? new List<string>();
                    if (!amici.Contains(coppia[1]))
                        amici.Add(coppia[1]);
                    await database.Child("Utenti/" + coppia[0] + "/amici").PutAsync(amici);
                }
                // The news item names askUid as its user and carries the current date from
                // Sistema.
                await database.Child("Notizie/" + uid).PostAsync(new Notizia() { Tipo = "RichiestaAccettata", IDUtente = askUid, Data = Sistema.Sistema.Instance.getData() }.getUploadableVersion());
                return new confirmAmiciziaWrapper() { code = "200", message = "ok" };
            }
            catch (Exception ex)
            {
                return new confirmAmiciziaWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// Friends when either lists the other; otherwise the pending request in the news of one of
        /// the two.
        /// </summary>
        public async Task<statoAmiciziaWrapper> getStatoAmiciziaUtentiAsync(string uid, string otherUid)
        {
            try
            {
                // Checked in order: friendship first, then a RichiestaAmicizia from uid in
                // otherUid's news (inviata), then one from otherUid in uid's news (ricevuta). With
                // none of these the state stays nessuna.
                var stato = Hangover.Enum.enum_statoAmicizia.nessuna;
                var amiciUtente = await database.Child("Utenti/" + uid + "/amici").OnceSingleAsync<List<string>>() ?? new List<string>();
                var amiciAltro = await database.Child("Utenti/" + otherUid + "/amici").OnceSingleAsync<List<string>>() ?? new List<string>();
                if (amiciUtente.Contains(otherUid) || amiciAltro.Contains(uid))
                    stato = Hangover.Enum.enum_statoAmicizia.accettata;
                else if ((await leggiAsync<Notizia.wrapperNotizia>("Notizie/" + otherUid)).Values.Any(notizia => notizia.Tipo == "RichiestaAmicizia" && notizia.IDUtente == uid))
                    stato = Hangover.Enum.enum_statoAmicizia.inviata;
                else if ((await leggiAsync<Notizia.wrapperNotizia>("Notizie/" + uid)).Values.Any(notizia => notizia.Tipo == "RichiestaAmicizia" && notizia.IDUtente == otherUid))
                    stato = Hangover.Enum.enum_statoAmicizia.ricevuta;
                return new statoAmiciziaWrapper() { code = "200", message = "ok", data = stato };
            }
            catch (Exception ex)
            {
                return new statoAmiciziaWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<bigliettiWrapper> getBigliettiAsync(Utente utente)
        {
            try
            {
                // Returns the raw ticket wrappers keyed by their pushed key, with no relation
                // resolved.
                return new bigliettiWrapper() { code = "200", message = "ok", data = await leggiAsync<Biglietto.wrapperBiglietto>("Biglietto/" + utente.ID) };
            }
            catch (Exception ex)
            {
                return new bigliettiWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<notizieWrapper> getNotizieAsync(Utente utente)
        {
            try
            {
                return new notizieWrapper() { code = "200", message = "ok", data = await leggiAsync<Notizia.wrapperNotizia>("Notizie/" + utente.ID) };
            }
            catch (Exception ex)
            {
                return new notizieWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<uploadTicketWrapper> postBiglietto(Biglietto biglietto)
        {
            try
            {
                // PostAsync stores the ticket under a new generated key in the owner's node, and
                // that key is returned as the ticket ID.
                var caricato = await database.Child("Biglietto/" + biglietto.IDUtente).PostAsync(biglietto.getUploadableVersion());
                return new uploadTicketWrapper() { code = "200", message = "ok", ID = caricato.Key };
            }
            catch (Exception ex)
            {
                return new uploadTicketWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// Stores the review and moves its author to the level his number of reviews reaches.
        /// </summary>
        public async Task<recensioneWrapper> postRecensione(string json)
        {
            try
            {
                JObject recensione = JObject.Parse(json);
                // The author is read before the write. The review count below is queried after the
                // write, so it includes the new review.
                string autore = (string)recensione["IDUtente"];
                var caricata = await database.Child("Recensione").PostAsync(recensione);
                int scritte = (await cercaAsync<object>("Recensione", "IDUtente", autore)).Count;
                // Picks the level with the highest threshold at or below the count. With
                // thresholds {0:A, 5:B, 10:C}, 7 reviews give B. When no threshold is reached it
                // is null and status is not written.
                string livello = (await livelliAsync()).Where(l => l.Key <= scritte).OrderBy(l => l.Key).Select(l => l.Value).LastOrDefault();
                if (livello != null)
                    await database.Child("Utenti/" + autore).PatchAsync(new Dictionary<string, object>() { { "status", livello } });
                return new recensioneWrapper() { code = "200", message = "ok", ID = caricata.Key, status = livello };
            }
            catch (Exception ex)
            {
                return new recensioneWrapper() { code = "500", message = errore(ex) };
            }
        }

        #endregion

        #region eventi e locali

        public async Task<eventiWrapper> getEventiFromIdAsync(List<string> ids)
        {
            try
            {
                // The events are read by ID, and their relations are then filled in.
                return new eventiWrapper() { code = "200", message = "ok", data = await generaEventiAsync(await leggiEventiAsync(ids)) };
            }
            catch (Exception ex)
            {
                return new eventiWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<eventiWrapper> getEventiFromRaggioAsync(Xamarin.Essentials.Location posizione, double km)
        {
            try
            {
                // The whole Evento node is read and filtered in memory by distance from posizione.
                // An event exactly km away is included.
                var vicini = (await leggiAsync<Evento.wrapperEvento>("Evento"))
                    .Where(evento => distanza(posizione, evento.Value.Lat, evento.Value.Long) <= km)
                    .ToDictionary(evento => evento.Key, evento => evento.Value);
                return new eventiWrapper() { code = "200", message = "ok", data = await generaEventiAsync(vicini) };
            }
            catch (Exception ex)
            {
                return new eventiWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// The events of the clubs the user follows.
        /// </summary>
        public async Task<eventiWrapper> getEventiFromPreferitiAsync(Utente utente)
        {
            try
            {
                var eventi = new Dictionary<string, Evento.wrapperEvento>();
                // With no user ID nothing is read and the result is empty. An event reached
                // through two clubs is kept once under its key.
                if (utente.ID != null)
                    foreach (string locale in await chiaviAsync("LocaliPreferiti/" + utente.ID))
                        foreach (var evento in await cercaAsync<Evento.wrapperEvento>("Evento", "Locale", locale))
                            eventi[evento.Key] = evento.Value;
                return new eventiWrapper() { code = "200", message = "ok", data = await generaEventiAsync(eventi) };
            }
            catch (Exception ex)
            {
                return new eventiWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// The events the user's friends have a ticket for.
        /// </summary>
        public async Task<eventiWrapper> getEventiAmiciUtenteAsync(string uid)
        {
            try
            {
                var ids = new List<string>();
                // A missing amici list gives no friends. Event IDs repeated across friends are
                // read once by leggiEventiAsync.
                foreach (string amico in await database.Child("Utenti/" + uid + "/amici").OnceSingleAsync<List<string>>() ?? new List<string>())
                    ids.AddRange((await leggiAsync<Biglietto.wrapperBiglietto>("Biglietto/" + amico)).Values.Select(biglietto => biglietto.IDEvento));
                return new eventiWrapper() { code = "200", message = "ok", data = await generaEventiAsync(await leggiEventiAsync(ids)) };
            }
            catch (Exception ex)
            {
                return new eventiWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<localiWrapper> getLocaliFromIDAsync(List<string> ids)
        {
            try
            {
                var locali = new Dictionary<string, Locale.wrapperLocale>();
                // Nulls and duplicates are skipped, and missing club nodes are dropped.
                foreach (string id in ids.Where(id => id != null).Distinct())
                {
                    Locale.wrapperLocale wrapper = await database.Child("Locale/" + id).OnceSingleAsync<Locale.wrapperLocale>();
                    if (wrapper != null)
                        locali[id] = wrapper;
                }
                return new localiWrapper() { code = "200", message = "ok", data = await generaLocaliAsync(locali) };
            }
            catch (Exception ex)
            {
                return new localiWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<localiWrapper> getLocaliViciniAsync(Xamarin.Essentials.Location posizione, float km)
        {
            // A null position is answered with the position-permission text and code "500", before
            // any read.
            if (posizione == null)
                return new localiWrapper() { code = "500", message = AppResources.lbl_postion_permission };
            try
            {
                // The whole Locale node is read and filtered in memory. A club exactly km away is
                // included.
                var vicini = (await leggiAsync<Locale.wrapperLocale>("Locale"))
                    .Where(locale => distanza(posizione, locale.Value.Latitudine, locale.Value.Longitudine) <= km)
                    .ToDictionary(locale => locale.Key, locale => locale.Value);
                return new localiWrapper() { code = "200", message = "ok", data = await generaLocaliAsync(vicini) };
            }
            catch (Exception ex)
            {
                return new localiWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// Events whose name or club name holds the text, whatever the case. The app searches
        /// events only.
        /// </summary>
        public async Task<ricercaWrapper> ricercaAsync(string testo, string tipo)
        {
            try
            {
                // The text is trimmed and lower-cased with the invariant culture. An empty or null
                // text matches every event, because every string contains the empty string.
                string cercato = (testo ?? "").Trim().ToLowerInvariant();
                var trovati = (await leggiAsync<Evento.wrapperEvento>("Evento"))
                    .Where(evento => (evento.Value.NomeEvento ?? "").ToLowerInvariant().Contains(cercato) || (evento.Value.NomeLocale ?? "").ToLowerInvariant().Contains(cercato))
                    .ToDictionary(evento => evento.Key, evento => evento.Value);
                return new ricercaWrapper() { code = "200", message = "ok", data = (await generaEventiAsync(trovati)).Values.ToList() };
            }
            catch (Exception ex)
            {
                return new ricercaWrapper() { code = "500", message = errore(ex) };
            }
        }

        #endregion

        #region oggetti

        public async Task<uploadObjectWrapper> caricaOggettoAsync(string path, object oggetto)
        {
            try
            {
                // PutAsync replaces whatever is stored at path with oggetto.
                await database.Child(path).PutAsync(oggetto);
                return new uploadObjectWrapper() { code = "200", message = "ok" };
            }
            catch (Exception ex)
            {
                return new uploadObjectWrapper() { code = "500", message = errore(ex) };
            }
        }

        public async Task<deleteObjectWrapper> eliminaOggettoAsync(string path)
        {
            try
            {
                // Removes the node at path together with all of its children.
                await database.Child(path).DeleteAsync();
                return new deleteObjectWrapper() { code = "200", message = "ok" };
            }
            catch (Exception ex)
            {
                return new deleteObjectWrapper() { code = "500", message = errore(ex) };
            }
        }

        /// <summary>
        /// Uploads the image to storage and answers its download URL.
        /// </summary>
        public async Task<uploadImmageWrapper> caricaImmagineAsync(string path, Stream immagine)
        {
            try
            {
                // The storage client uses the same token factory as the database, so the upload
                // runs with the current session's token.
                FirebaseStorageReference riferimento = new FirebaseStorage("hangover", new FirebaseStorageOptions() { AuthTokenAsyncFactory = token }).Child(path);
                // PutAsync completes with the download URL of the stored file.
                return new uploadImmageWrapper() { code = "200", message = "ok", immageUrl = await riferimento.PutAsync(immagine) };
            }
            catch (Exception ex)
            {
                return new uploadImmageWrapper() { code = "500", message = errore(ex) };
            }
        }

        #endregion
    }
}

/*
 * Builds a ticket payment request and posts it as JSON to the REST backend, returning the server's
 * outcome. Both public purchase methods go through generaPayload, which derives the amount and
 * description from the ticket's price or special-ticket data and takes the user from
 * App.getCorrente(). They then call compraBigliettoAsync, which performs the POST. A non-success
 * status or an unparsable reply is turned into an outcome with code "500" rather than thrown. The
 * nested classes are the JSON shapes exchanged.
 */
using System;
using System.Collections.Generic;
using Hangover;
using Hangover.Model;
using Hangover.PersistanceStorage;
using System.Text;
using System.Threading.Tasks;

namespace Hangover.SistemaPagamenti
{
    public class Pagamento
    {
        /// <summary>
        /// Singleton created by the static constructor; the instance holds no fields.
        /// </summary>
        private static readonly Pagamento instance;
        /// <summary>
        /// Set once by the static constructor to a single entry naming credit card payment.
        /// </summary>
        public static string[] TECNOLOGIESUPPORTATE;

        public static Pagamento Instance
        {
            get
            {
                return instance;
            }
        }

        public class paymentWrapper
        {
            public cardWrapper card;
            public information information;
        }

        public class cardWrapper
        {
            public string number;
            public string exp_month;
            public string exp_year;
            public string cvc;
        }
       
        public class information
        {
            public double amount;
            public string destination;
            public string userid;
        }

        /// <summary>
        /// Server reply to a purchase: the inherited code and message fields carry the outcome, and
        /// data maps ticket ids to ticket data.
        /// </summary>
        public class esitoPagamentoWrapper:PersistanceStorage.PersistanceStorage.persistanceStorageWrapper
        {
            public Dictionary<string, Biglietto.wrapperBiglietto> data;

            /// <summary>
            /// Returns the first key of data in dictionary enumeration order, or null when data is
            /// empty; data itself must not be null.
            /// </summary>
            public string getIdBiglietto()
            {
                foreach (string id in data.Keys)
                {
                    return id;
                }

                return null;
            }
        }

        public class wrapperRichiestaPagamento
        {
            public informationWrapper information;
            public cardWrapper card;
            public Biglietto.wrapperBiglietto ticket;

            /// <summary>
            /// Serializes the whole request, card fields and ticket included, with Json.NET default
            /// settings, so field names become the JSON property names.
            /// </summary>
            public string getSerializedVersion()
            {
                return Newtonsoft.Json.JsonConvert.SerializeObject(this);
            }

            public class informationWrapper
            {
                public string description;
                public double amount;
                public string userid;
                public string destination;
            }

            /// <summary>
            /// Separate type from Pagamento.cardWrapper; generaPayload copies the four card fields
            /// across.
            /// </summary>
            public class cardWrapper
            {
                public string number;
                public string exp_month;
                public string exp_year;
                public string cvc;
            }
        }

        static Pagamento()
        {
            instance = new Pagamento();

            TECNOLOGIESUPPORTATE = new string[] { "Carta Credito" };
        }

        /// <summary>
        /// acquistaPrevendita and acquistaBigliettoSpeciale build and send the same payload;
        /// generaPayload decides from the ticket itself which price applies.
        /// </summary>
        public async Task<esitoPagamentoWrapper> acquistaPrevendita(Biglietto biglietto, cardWrapper carta)
        {
            string payload = generaPayload(biglietto.Evento, biglietto, carta);

            return await compraBigliettoAsync(payload);
        }

        public async Task<esitoPagamentoWrapper> acquistaBigliettoSpeciale(Biglietto biglietto, cardWrapper carta)
        {
            string payload = generaPayload(biglietto.Evento, biglietto, carta);

            return await compraBigliettoAsync(payload);
        }

        /// <summary>
        /// Price takes precedence: if biglietto.Prezzo is set, the amount is its price for the
        /// current user; otherwise the special ticket's prezzo is used. If neither is set, the
        /// amount is 0 and the description is empty. The destination comes from the event's payment
        /// id.
        /// </summary>
        private static string generaPayload(Evento evento, Biglietto biglietto, cardWrapper carta)
        {
            double amt=0;
            if(biglietto.Prezzo!=null)
            {
                amt = biglietto.Prezzo.getPrezzo(App.getCorrente());
            }
            else if(biglietto.BigliettoSpeciale!=null)
            {
                amt = biglietto.BigliettoSpeciale.prezzo;
            }

            string description = "";
            if (biglietto.Prezzo != null)
            {
                amt = biglietto.Prezzo.getPrezzo(App.getCorrente());
                description = "Totale dovuto per acquisto biglietto per evento " + evento.NomeEvento + " presso " + evento.NomeLocale + " da parte di " + App.getCorrente().getNomeCompleto + " prima di " + biglietto.Prezzo.getDataFine().ToString();
            }
            else if (biglietto.BigliettoSpeciale != null)
            {
                description = "Totale dovuto per acquisto biglietto speciale " + biglietto.BigliettoSpeciale.descrizione + " per evento " + evento.NomeEvento + " presso " + evento.NomeLocale + " da parte di " + App.getCorrente().getNomeCompleto;
            }

            return new wrapperRichiestaPagamento()
            {
                information = new wrapperRichiestaPagamento.informationWrapper()
                {
                    userid = App.getCorrente().ID,
                    destination = evento.getIDPagamento(),
                    description = description,
                    amount = amt,
                },
                card = new wrapperRichiestaPagamento.cardWrapper()
                {
                    number = carta.number,
                    exp_month = carta.exp_month,
                    exp_year = carta.exp_year,
                    cvc = carta.cvc,
                },
                ticket = new Biglietto.wrapperBiglietto(biglietto)

            }.getSerializedVersion();
        }

        private async Task<esitoPagamentoWrapper> compraBigliettoAsync(string payload)
        {
            // Each call creates its own HttpClient and posts the payload as UTF-8
            // application/json.
            string url = PersistanceStorage.PersistanceStorage.URLREST + "/postPagamentoBiglietto";

            System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

            var cont = new System.Net.Http.StringContent(payload, Encoding.UTF8, "application/json");

            var res = await client.PostAsync(url, cont);

            if (res.IsSuccessStatusCode)
            {
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<esitoPagamentoWrapper>(await res.Content.ReadAsStringAsync());
                }
                catch (Exception ex)
                {
                    // A success status whose body cannot be deserialized is reported as code "500"
                    // with the exception message.
                    return new esitoPagamentoWrapper()
                    {
                        code = "500",
                        message = ex.Message
                    };
                }
            }
            else
            {
                // Any non-success status is also reported as "500", carrying the reason phrase
                // rather than the actual status code.
                return new esitoPagamentoWrapper()
                {
                    code = "500",
                    message = res.ReasonPhrase,
                };
            }
        }
    }
}

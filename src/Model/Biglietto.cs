/*
 * Models a ticket held by the current user and links it to its event, venue, price and optional
 * special ticket. A ticket is built either from a raw JObject or from
 * wrapperBiglietto.generaOggetto, which resolves the event and venue IDs against dictionaries
 * loaded beforehand. Display properties (type label, expiry, QR text, event and venue names) read
 * from those linked objects. For storage only the flat ID fields are written, under a path keyed
 * by the current user from App.getCorrente(). Equality uses event and type, and sorting uses the
 * event start date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Database;
using Firebase.Database.Query;
using Hangover.Abstract;
using Hangover.Sistema;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Hangover.Model
{
    public class Biglietto : abstract_Nodo, IComparable<Biglietto>
    {
        [JsonProperty("Evento")]
        public Evento Evento { get; set; }

        [JsonProperty("Locale")]
        public Locale Locale { get; set; }

        [JsonProperty("Prezzo")]
        public PrezzoEvento Prezzo { get; set; }

        [JsonProperty("BigliettoSpeciale")]
        public BigliettoSpeciale BigliettoSpeciale { get; set; }

        /// <summary>
        /// Fills only the ID fields and Tipo; the JSON key for ID is "IDBiglietto". Evento and
        /// Locale stay null, so Scaduto reports true until they are set.
        /// </summary>
        public Biglietto(JObject biglietto)
        {
            this.IDEvento = (string)biglietto.GetValue("IDEvento");
            this.Tipo = (string)biglietto.GetValue("Tipo");
            this.IDPrezzo = (string)biglietto.GetValue("IDPrezzo");
            this.ID = (string)biglietto.GetValue("IDBiglietto");
        }

        public Biglietto()
        {
        }

        [JsonProperty("IDEvento")]
        public string IDEvento { get; set; }

        [JsonProperty("IDLocale")]
        public string IDLocale { get; set; }

        [JsonProperty("Tipo")]
        public string Tipo { get; set; }

        [JsonProperty("IDPrezzo")]
        public string IDPrezzo { get; set; }
        
        [JsonProperty("IDBigliettoSpeciale")]
        public string IDBigliettoSpeciale { get; set; }
        
        [JsonProperty("IDUtente")]
        public string IDUtente { get; set; }
        
        /// <summary>
        /// Maps the three known Tipo values to their labels; any other value, null included, falls
        /// to the list label.
        /// </summary>
        public string getDescrizioneTipo        
        {
            get
            {
                switch (Tipo)
                {
                    case "Prevendita": return AppResources.lbl_presale;
                    case "Speciale": return AppResources.lbl_special_ticket;
                    case "SpecialePrenotato": return AppResources.lbl_booked_special_ticket;
                    default: return AppResources.lbl_hangover_list;
                }
            }
        }
        
        /// <summary>
        /// Expired when no event is linked or when FineEvento is not after Sistema's current date.
        /// For example, an end equal to the current date counts as expired.
        /// </summary>
        public bool Scaduto
        {
            get
            {
                if (Evento != null)
                    return Evento.FineEvento > Sistema.Sistema.Instance.getData() ? false : true;
                else return true;
            }
        }

        /// <summary>
        /// Space-separated event ID, current user ID and type, e.g. "E1 U7 Prevendita".
        /// </summary>
        public string QRCode => this.IDEvento + " " + App.getCorrente().ID + " " + this.Tipo;

        /// <summary>
        /// These four read through Evento and Locale, so both must be linked first, as
        /// generaOggetto does.
        /// </summary>
        public string NomeEvento => Evento.NomeEvento;
        public DateTime DataInizioEvento => Evento.dataInizioEvento;
        public string NomeLocale => Locale.Nome;
        public string Citta => Locale.Città;

        /// <summary>
        /// Holds only IDs and type; ID and IDUtente are left out because the ticket ID and user ID
        /// are carried in getPath instead.
        /// </summary>
        public override Dictionary<string, object> getUploadableVersion()
        {
            return new Dictionary<string, object>
            {
                {"IDEvento", IDEvento },
                {"Tipo", Tipo },
                {"IDPrezzo", IDPrezzo },
                {"IDBigliettoSpeciale", IDBigliettoSpeciale },
                {"IDLocale", IDLocale },
            };
        }

        public override string getSerializedVersion()
        {
            return JsonConvert.SerializeObject(getUploadableVersion());
        }

        /// <summary>
        /// Two tickets match when they have the same event (by Evento's own Equals) and the same
        /// type string; the price and special ticket are ignored. GetHashCode combines the same two
        /// fields so equal tickets hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Biglietto)) return false;
            var tmp = (Biglietto) obj;
            return object.Equals(tmp.Evento, this.Evento) && object.Equals(tmp.Tipo, this.Tipo);
        }
        
        public override int GetHashCode()
        {
            return this.Evento.GetHashCode() + this.Tipo.GetHashCode();
        }

        /// <summary>
        /// Compares other against this, so sorting puts later start dates first. For example, 10
        /// June sorts before 3 June.
        /// </summary>
        public int CompareTo(Biglietto other)
        {
            if (other == null) return 0;
            return other.DataInizioEvento.CompareTo(this.DataInizioEvento);
        }

        public override string getPath() => "Biglietto/" + App.getCorrente().ID + "/" + this.ID;

        /// <summary>
        /// Flat field-only shape for loading stored ticket data before event and venue objects are
        /// attached.
        /// </summary>
        public class wrapperBiglietto
        {
            public string IDEvento;
            public string IDLocale;
            public string Tipo;
            public string IDPrezzo;
            public string IDBigliettoSpeciale;
            /// <summary>
            /// Returns null when either the event ID or the venue ID is missing from its
            /// dictionary, so callers can drop tickets whose event or venue is not loaded. The
            /// price and special ticket objects are not resolved here.
            /// </summary>
            public Biglietto generaOggetto(Dictionary<string, Evento> eventi, Dictionary<string, Locale> locali)
            {
                var tmp = new Biglietto();
                tmp.IDEvento = this.IDEvento;
                tmp.Tipo = this.Tipo;
                tmp.IDPrezzo = this.IDPrezzo;
                tmp.IDBigliettoSpeciale = this.IDBigliettoSpeciale;
                if (eventi.Keys.Contains(this.IDEvento))
                    tmp.Evento = eventi[this.IDEvento];
                else return null;
                if(locali.Keys.Contains(this.IDLocale))
                    tmp.Locale = locali[this.IDLocale];
                else return null;
                return tmp;
            }

            public wrapperBiglietto()
            {
            }

            public wrapperBiglietto(Biglietto biglietto)
            {
                this.IDEvento = biglietto.IDEvento;
                this.IDLocale = biglietto.IDLocale;
                this.Tipo = biglietto.Tipo;
                this.IDPrezzo = biglietto.IDPrezzo;
                this.IDBigliettoSpeciale = biglietto.IDBigliettoSpeciale;
            }
        }
    }
}

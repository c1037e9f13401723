/*
 * Models a limited special ticket offer attached to one event, with a seat count, a flat price and
 * flags for buying and booking. Buyers and bookers are tracked twice: as user ID lists, which the
 * wrapper fills on load, and as Utente lists, which only the add methods fill. Each add lowers
 * numero, and the availability, sold-out and remaining-count properties all read that counter. The
 * upload and serialize overrides throw, so this type is read through its wrapper and its path but
 * not written through those methods.
 */
using System.Collections.Generic;
using Hangover.Abstract;
using Hangover.SistemaPagamenti;
using Newtonsoft.Json;

namespace Hangover.Model
{
    public class BigliettoSpeciale : abstract_Acquistabile
    {
        [JsonProperty("evento")]
        public Evento evento { get; set; }
        
        [JsonProperty("contenuto")]
        public string contenuto { get; set; }
        
        [JsonProperty("numero")]
        public int numero { get; set; }
        
        [JsonProperty("prezzo")]
        public double prezzo { get; set; }
        
        [JsonProperty("acquistabile")]
        public bool acquistabile { get; set; }
        
        [JsonProperty("prenotabile")]
        public bool prenotabile { get; set; }
        
        [JsonProperty("acquirenti")] 
        public List<Utente> acquirenti { get; set; } = new List<Utente>();
        
        [JsonProperty("prenotanti")] 
        public List<Utente> prenotanti { get; set; } = new List<Utente>();
        
        public List<string> k_acquirenti = new List<string>();
        public List<string> k_prenotati = new List<string>();
        
        public BigliettoSpeciale(Evento padre)
        {
            evento = padre;
        }
        
        #region Implementation of abstract
        
        /// <summary>
        /// Both overrides throw NotSupportedException, so any generic upload path that calls them
        /// on this type fails.
        /// </summary>
        public override Dictionary<string, object> getUploadableVersion()
        {
            throw new System.NotSupportedException();
        }


        public override string getSerializedVersion()
        {
            throw new System.NotSupportedException();
        }
        
        /// <summary>
        /// The user argument is ignored; every user pays the same price.
        /// </summary>
        public override double getPrezzo(Utente user)
        {
            return prezzo;
        }
        #endregion

        #region utilità

        /// <summary>
        /// Neither add method checks canUserBuy or duplicates; each call lowers numero by one, so
        /// numero 1 becomes 0 and a second call makes it -1.
        /// </summary>
        public void aggiungiAcquirente(Utente utente)
        {
            k_acquirenti.Add(utente.ID);
            this.acquirenti.Add(utente);
            numero -= 1;
        }

        public void aggiungiPrenotante(Utente utente)
        {
            k_prenotati.Add(utente.ID);
            this.prenotanti.Add(utente);
            numero -= 1;
        }

        /// <summary>
        /// Also false when the user already bought or booked; the check uses the ID lists, which
        /// are filled both on load and by the add methods.
        /// </summary>
        public bool canUserBuy(Utente user)
        {
            return !k_acquirenti.Contains(user.ID) && !k_prenotati.Contains(user.ID) && numero != 0;
        }

        /// <summary>
        /// Sold out when no seats are left; numero already counts the buyers and bookers.
        /// </summary>
        public bool isSoldOut()
        {
            return numero <= 0;
        }

        /// <summary>
        /// Booking label first, then buying label, then the content, e.g.
        /// "(bookable)(buyable)Drink".
        /// </summary>
        public string descrizione
        {
            get
            {
                var tmp = "";
                if (prenotabile) tmp = tmp + "(" + AppResources.lbl_bookable + ")";
                if (acquistabile) tmp = tmp + "(" + AppResources.lbl_buyable + ")";
                tmp += contenuto;
                return tmp;
            }
        }

        /// <summary>
        /// numero 3 gives "3 " plus the left label; 0 or below gives the sold-out label.
        /// </summary>
        public string rimasti
        {
            get
            {
                if (numero > 0) return numero.ToString() + " "+AppResources.lbl_left;
                else return AppResources.lbl_soldout;
            }
        }
        
        #endregion

        /// <summary>
        /// Equality and hash use contenuto, numero and prezzo, not the ID or the event. Each buy or
        /// booking changes numero, so an instance's hash changes after it is added to a hashed
        /// collection.
        /// </summary>
        public override int GetHashCode()
        {
            return this.contenuto.GetHashCode() + this.numero + this.prezzo.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var tmp = obj as BigliettoSpeciale;
            return tmp == null ? false : (tmp.contenuto.Equals(contenuto) && tmp.numero == numero && tmp.prezzo == prezzo);
        }

        /// <summary>
        /// Path is keyed by the parent event's ID, so evento must be set, as both the constructor
        /// and the wrapper do.
        /// </summary>
        public override string getPath() => "Speciale/" + evento.ID + "/"+ ID;

        public class bigliettoSpecialeWrapper
        {
            public string contenuto;
            public int numero;
            public double prezzo;
            public bool acquistabile;
            public bool prenotabile;
            public List<string> acquistati;
            public List<string> prenotati;

            /// <summary>
            /// A null ID list keeps the empty default. A non-null list is assigned as the same
            /// instance, so later adds also change the wrapper's list. The Utente lists stay empty
            /// after loading.
            /// </summary>
            public BigliettoSpeciale generaOggetto(string id, Evento padre)
            {
                var tmp = new BigliettoSpeciale(padre);
                tmp.ID = id;
                tmp.contenuto = this.contenuto;
                tmp.prezzo = this.prezzo;
                tmp.numero = this.numero;
                tmp.acquistabile = this.acquistabile;
                tmp.prenotabile = this.prenotabile;
                if (acquistati != null) tmp.k_acquirenti = this.acquistati;
                if (prenotati != null) tmp.k_prenotati = this.prenotati;
                return tmp;
            }
        }
    }
}

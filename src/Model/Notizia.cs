/*
 * Models a news-feed item that points to a user, an event and/or a club. wrapperNotizia turns the
 * stored form into a Notizia by looking its IDs up in dictionaries of objects that are already
 * loaded. It drops the item when any referenced object is missing. The resolved objects then
 * supply the item's image and decide which page generaPaginaNotizia opens, while
 * getUploadableVersion sends the type, the three ID properties and the time. Items are equal,
 * hashed and ordered by Data alone, with the largest Data first.
 */
using Hangover.Abstract;
using Hangover.Celle;
using Hangover.Factory;
using Hangover.Pagine;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Hangover.Model
{
    public class Notizia : abstract_Nodo, IComparable<object>
    {
        [JsonProperty("Tipo")]
        public string Tipo { get; set; }

        [JsonProperty("IDUtente")]
        public string IDUtente { get; set; }

        [JsonProperty("IDLocale")]

        public string IDLocale { get; set; }

        [JsonProperty("IDEvento")]
        public string IDEvento { get; set; }

        [JsonProperty("data")]
        public long Data { get; set; }

        public string NomeEventoCancellato { get; set; }
        public int valore { get; set; }
        public string IDContenuto { get; set; }
        public string IDCaricanteContenuto { get; set; }

        public Notizia()
        {
            // Each new item gets an ID from generaId, including items rebuilt by wrapperNotizia.
            this.generaId();
        }

        public class wrapperNotizia
        {

            /// <summary>
            /// Id dell'utente/evento/locale associato da far comparire
            /// </summary>
            public string IDUtente;
            public string IDEvento;
            public string IDLocale;

            public string Tipo;
            public long data;

            /// <summary>
            /// Each non-null ID must be a key of its dictionary, or the method returns null so the
            /// caller can skip the item. A null ID leaves that reference unset. For example,
            /// IDEvento "E1" with no "E1" in eventi gives null even when the user is found. Besides
            /// the references, only Tipo and Data are copied; the ID strings are not.
            /// </summary>
            public Notizia generaOggetto(Dictionary<string,Utente> utenti, Dictionary<string, Evento> eventi, Dictionary<string, Locale> locali)
            {
                Notizia notizia = new Notizia();

                if (this.IDEvento != null)
                {
                    if (eventi.ContainsKey(this.IDEvento))
                        notizia.evento = eventi[this.IDEvento];
                    else
                        return null;
                }

                
                if (this.IDLocale != null)
                {
                    if (locali.ContainsKey(this.IDLocale))
                        notizia.locale = locali[this.IDLocale];
                    else
                        return null;
                }

                if (this.IDUtente != null)
                {
                    if (utenti.ContainsKey(this.IDUtente))
                        notizia.utente = utenti[this.IDUtente];
                    else
                        return null;
                }

                notizia.Tipo = this.Tipo;
                notizia.Data = this.data;
            
                return notizia;
            }
        }

        /// <summary>
        /// Text built by factory_HTML from this item.
        /// </summary>
        public string testo_notizia
        {
            get
            {
                return factory_HTML.Instance.creaTestoNotizia(this);
            }
        }

        public string url_immagine
        {
            get
            {
                // Uses the user's image first, then the event's, then the club's, and an empty
                // string when none is set.
                if (this.utente != null)
                    return this.utente.url_immagine;
                else if (this.evento != null)
                    return this.evento.url_immagine;
                else if (this.locale != null)
                    return this.locale.url_immagine;
                return "";
            }
        }

        public override Dictionary<string, Object> getUploadableVersion()
        {
            // These keys and values are also what getSerializedVersion turns into JSON.
            return new Dictionary<string, Object>()
            {
                {"Tipo", this.Tipo },
                {"IDUtente", this.IDUtente },
                {"IDLocale", this.IDLocale },
                {"IDEvento", this.IDEvento },
                {"data", this.Data }
            };
        }

        public override string getSerializedVersion()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.getUploadableVersion());
        }

        /// <summary>
        /// Il posessore della notifica
        /// </summary>
        [JsonProperty("utente")]
        public Utente utente { get; set; }

        [JsonProperty("locale")]
        public Locale locale { get; set; }

        [JsonProperty("evento")]
        public Evento evento { get; set; }

        public DataTemplate getDataTemplate()
        {
            return new DataTemplate(typeof(cella_Notizia));
        }

        public ContentPage generaPaginaNotizia()
        {
            ContentPage contenuto = null;
            // Returns null when Tipo is unknown or the object a case needs is missing.
            // "NuovoContenuto" requires both club and event but opens the event page.
            // "QualificaPR" is the only type that opens a club page.
            switch (this.Tipo)
            {
                case "ContenutoPiaciuto":
                    if (this.utente != null)
                        contenuto = new cp_ProfiloAltroUtente(this.utente);
                    break;
                case "NuovoContenuto":
                    if (this.locale != null && this.evento != null)
                        contenuto = new cp_PaginaEvento(this.evento);
                    break;
                case "NuovoEvento":
                    if (this.evento != null)
                        contenuto = new cp_PaginaEvento(this.evento);
                    break;
                case "EventoModificato":
                    if (this.evento != null)
                        contenuto = new cp_PaginaEvento(this.evento);
                    break;
                case "RichiestaAmicizia":
                    if (this.utente != null)
                        contenuto = new cp_ProfiloAltroUtente(this.utente);
                    break;
                case "RichiestaAccettata":
                    if (this.utente != null)
                        contenuto = new cp_ProfiloAltroUtente(this.utente);
                    break;
                case "QualificaPR":
                    if (this.locale != null)
                        contenuto = new cp_PaginaLocale(this.locale);
                    break;
                case "AmicoEvento":
                    if (this.evento != null)
                        contenuto = new cp_PaginaEvento(this.evento);
                    break;
            }
            return contenuto;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Notizia notificaSuccessiva = obj as Notizia;
            if (notificaSuccessiva == null)
                return false;
            // Two items with the same Data are equal even if their type or targets differ, and
            // GetHashCode hashes Data alone to match.
            return this.Data == notificaSuccessiva.Data;
        }

        public override int GetHashCode()
        {
            return Data.GetHashCode();
        }

        public int CompareTo(object o)
        {
            // Any non-Notizia compares as 0. Otherwise the other item's Data is compared against
            // this one, so sorting puts larger Data first: with Data 200 and 100, the item with
            // 200 comes first.
            if (!(o is Notizia))
                return 0;
            return ((Notizia)o).Data.CompareTo(this.Data);
        }

        public override string getPath()
        {
            // The path includes App.getCorrente().ID at call time, so it depends on which user is
            // current.
            return "Notizie/" + App.getCorrente().ID + "/" + this.ID;
        }
    }
}

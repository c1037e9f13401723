/*
 * Models one price band of an event, with separate validity windows and prices chosen by
 * Utente.Sesso. wrapperPrezzoEvento builds it from stored data, attaching the parent Evento and
 * two ID lists. aggiungiAcquirente and aggiungiOmaggioPunteggio keep those ID lists and the
 * matching Utente lists in step. isCorso decides whether the band still applies to a user.
 * Equality and hashing use only the four validity bounds.
 */
using Hangover.Converter;
using Hangover.SistemaPagamenti;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hangover.Model
{
    public class PrezzoEvento : abstract_Acquistabile
    {
        public class wrapperPrezzoEvento
        {
            public long inizioValiditaMaschio;
            public long fineValiditaMaschio;
            public long inizioValiditaFemmina;
            public long fineValiditaFemmina;
            public double prezzoMaschio;
            public double prezzoFemmina;
            public List<string> utenti;
            public List<string> punti;

            /// <summary>
            /// Missing stored ID lists become empty lists. The Utente lists acquistati and punti
            /// stay empty until the add methods fill them.
            /// </summary>
            public PrezzoEvento generaOggetto(string id,Evento padre)
            {
                return new PrezzoEvento(padre) { ID = id,
                    inizioValiditaMaschio = this.inizioValiditaMaschio,
                    fineValiditaMaschio = this.fineValiditaMaschio,
                    inizioValiditaFemmina = this.inizioValiditaFemmina,
                    fineValiditaFemmina = this.fineValiditaFemmina,
                    prezzoFemmina = this.prezzoFemmina,
                    prezzoMaschio = this.prezzoMaschio,
                    k_utenti = this.utenti ?? new List<string>(),
                    k_punti = this.punti ?? new List<string>()
                };
            }
        }

        [JsonProperty("inizioValiditaMaschio")]
        public long inizioValiditaMaschio;

        [JsonProperty("fineValiditaMaschio")]
        public long fineValiditaMaschio;

        [JsonProperty("inzioValiditaFemmina")]
        public long inizioValiditaFemmina;

        [JsonProperty("fineValiditaFemmina")]
        public long fineValiditaFemmina;

        [JsonProperty("prezzoMaschio")]
        public double prezzoMaschio;

        [JsonProperty("prezzoFemmina")]
        public double prezzoFemmina;

        [JsonProperty("evento")]
        public Evento evento { get; set; }

        [JsonProperty("acquistati")]
        public List<Utente> acquistati = new List<Utente>();

        [JsonProperty("punti")]
        public List<Utente> punti = new List<Utente>();

        /// <summary>
        /// The ID lists start empty when no stored list exists, so the Add methods can fill them.
        /// </summary>
        public List<string> k_utenti = new List<string>();

        public List<string> k_punti = new List<string>();

        public PrezzoEvento(Evento padre)
        {
            this.evento = padre;
        }

        public override Dictionary<string, Object> getUploadableVersion()
        {
            throw new NotSupportedException();
        }
        public override string getSerializedVersion()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Makes a zero-price band that spans the whole event for both sexes.
        /// </summary>
        public void generaPrezzoGratuito(Evento evento)
        {
            this.evento = evento;
            this.inizioValiditaFemmina = this.inizioValiditaMaschio = evento.InizioEvento;
            this.fineValiditaFemmina = this.fineValiditaMaschio = evento.FineEvento;
            this.prezzoFemmina = this.prezzoMaschio = 0;

        }

        public void aggiungiAcquirente(Utente utente)
        {
            // Adds the ID and the object together, so k_utenti and acquistati grow in step;
            // aggiungiOmaggioPunteggio does the same for k_punti and punti.
            k_utenti.Add(utente.ID);
            acquistati.Add(utente);
        }

        public void aggiungiOmaggioPunteggio(Utente utente)
        {
            this.k_punti.Add(utente.ID);
            this.punti.Add(utente);
        }

        /// <summary>
        /// Funzione che ritorna true quando il prezzo e' ancora corso
        /// </summary>
        /// <returns></returns>
        public bool isCorso(long oggi, Utente user)
        {
            // When the event has exactly one price, that price is always current. Otherwise
            // "Maschio" checks fineValiditaMaschio and any other Sesso checks fineValiditaFemmina,
            // and oggi equal to the end still counts. Only end bounds are checked. Past its end, a
            // band is still current if it equals the last element of getListaPrezzi. For example,
            // with bands ending at 100 and 200 and oggi 250, only the last band is current.
            if (evento != null && evento.prezzi.Count == 1)
                return true;
            if (user.Sesso == "Maschio")
            {
                if (oggi <= fineValiditaMaschio)
                    return true;
            }
            else if (oggi <= fineValiditaFemmina)
                return true;
            if (evento.getListaPrezzi().LastOrDefault().Equals(this))
                return true;
            return false;
        }

        public string descrizione
        {
            get
            {
                // Converts each Unix timestamp with converter_DateTime and joins both price and
                // range parts into one string.
                return "Maschio " + this.prezzoMaschio.ToString() + "da " + converter_DateTime.UnixTimeStampToDateTime(this.inizioValiditaMaschio).ToString() + "a " + converter_DateTime.UnixTimeStampToDateTime(this.fineValiditaMaschio).ToString() +
                    "Femmina " + this.prezzoFemmina.ToString() + "da " + converter_DateTime.UnixTimeStampToDateTime(this.inizioValiditaFemmina).ToString() + "a " + converter_DateTime.UnixTimeStampToDateTime(this.fineValiditaFemmina).ToString();
            }
        }

        public override double getPrezzo(Utente user)
        {
            // Only the exact value "Maschio" gets the male price; any other Sesso, including null,
            // gets the female price.
            if (user.Sesso == "Maschio")
                return prezzoMaschio;
            return prezzoFemmina;
        }

        /// <summary>
        /// Funzione che ritorna la data di inizio
        /// </summary>
        /// <returns></returns>
        public DateTime getDataInizio()
        {
            // Reads the male window only, as getDataFine does.
            return converter_DateTime.UnixTimeStampToDateTime(this.inizioValiditaMaschio);
        }

        /// <summary>
        /// Funzione che ritorna la data di fine
        /// </summary>
        /// <returns></returns>
        public DateTime getDataFine()
        {
            return converter_DateTime.UnixTimeStampToDateTime(this.fineValiditaMaschio);
        }

        public override int GetHashCode()
        {
            // Prices and ID are ignored. Two bands with the same four bounds are equal and share a
            // hash.
            return this.inizioValiditaFemmina.GetHashCode() + this.fineValiditaFemmina.GetHashCode() + this.inizioValiditaMaschio.GetHashCode() + this.fineValiditaMaschio.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            PrezzoEvento prezzo = obj as PrezzoEvento;
            if (prezzo == null)
                return false;
            return this.inizioValiditaFemmina == prezzo.inizioValiditaFemmina &&
                this.fineValiditaFemmina == prezzo.fineValiditaFemmina &&
                this.inizioValiditaMaschio == prezzo.inizioValiditaMaschio &&
                this.fineValiditaMaschio == prezzo.fineValiditaMaschio;
        }

        public bool isUnicoPrezzo()
        {
            // True for zero or one price on the event; this needs evento to be set.
            return this.evento.prezzi.Count < 2;
        }

        public override string getPath()
        {
            return "Prezzo/" + this.evento.ID + "/"+ this.ID;
        }
    }
}

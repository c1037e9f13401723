/*
 * Models a user's review of an event, with a numeric vote shown as stars, a title and a text.
 * wrapperRecensione rebuilds stored reviews attached to their Evento, and the two-argument
 * constructor creates a new review for a user. uploadAsync posts the review, and only on success
 * takes the returned ID and registers the review with its event and reviewer. Display properties
 * give star strings and a cell height from the text length, and reviews sort by their data time.
 */
using Hangover.Abstract;
using Hangover.Converter;
using Hangover.PersistanceStorage;
using Hangover.Sistema;
using Hangover.View;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Hangover.Model
{
    public class Recensione : abstract_Nodo, IComparable<Recensione>
    {
        public class wrapperRecensione
        {
            public string IDLocale;
            public string IDEvento;
            public string IDUtente;
            public long dataEvento;
            public long data;
            public int voto;
            public string titolo;
            public string descrizione;

            public Recensione generateObject(string ID, Evento evento)
            {
                // The constructor stamps the current time, and the initializer then overwrites it
                // with the stored data. recensore stays null here, so getImmagineRecensore returns
                // an empty string; dataEvento and IDLocale are not copied.
                return new Recensione(evento) {
                    ID = ID,
                    voto = voto,
                    descrizione = descrizione,
                    titolo = titolo,
                    data = data,
                    IDUtente = this.IDUtente,
                    IDEvento = this.IDEvento,
                };
            }
        }

        public string IDUtente;
        public string IDEvento;
        public Utente recensore;
        public Evento evento;

        public int voto;
        public string titolo;
        public string descrizione;
        public long data;

        public bool isRecensioneValida()
        {
            // The vote is not checked, only that the title and description are non-empty.
            return (!String.IsNullOrEmpty(this.titolo) && !String.IsNullOrEmpty(this.descrizione));
        }

        public string getDescrizione
        {
            get
            {
                return this.descrizione;
            }
        }

        public string getTitolo
        {
            get
            {
                return this.titolo;
            }
        }

        public double getAltezzaCella
        {
            get
            {
                return 45 + this.getRigheRecensione() * 20;
            }
        }

        private int getRigheRecensione()
        {
            // Integer division by 30 comes before multiplying by 10. A 95-character text gives 3 *
            // 10 = 30 rows, so getAltezzaCella is 45 + 30 * 20 = 645. A null descrizione throws.
            return this.descrizione.Length / 30 * 10;
        }
        public string getStars
        {
            get
            {
                return Recensione.getStelle(this.voto);
            }
        }

        public static string getStelle(int voto)
        {
            string stars = "";
            // Filled stars come first, then MASSIMOVOTO minus voto empty ones, each preceded by a
            // space. For example, if MASSIMOVOTO is 5 and voto is 3, the result is " ★ ★ ★ ☆ ☆".
            for (int i = 0; i < voto; i++)
                stars += " ★";
            for (int i = 0; i < Evento.MASSIMOVOTO - voto; i++)
                stars += " ☆";
            return stars;
        }

        public string getImmagineRecensore
        {
            get
            {
                if (this.recensore != null)
                    return this.recensore.url_immagine;
                return "";
            }
        }

        public Recensione(Utente utente, Evento evento)
        {
            // A new review gets a fresh ID, links the reviewer and event by object and by ID, and
            // is stamped with the time from Sistema.getData.
            this.generaId();
            this.evento = evento;
            this.IDEvento = evento.ID;
            this.recensore = utente;
            this.IDUtente = utente.ID;
            this.data = Sistema.Sistema.Instance.getData();
        }

        public Recensione(Evento evento)
        {
            this.evento = evento;
            this.data = Sistema.Sistema.Instance.getData();
        }

        public override string getPath()
        {
            return "Recensione/" + this.ID;
        }

        public override string getSerializedVersion()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this.getUploadableVersion());
        }

        public async Task<PersistanceStorage.PersistanceStorage.recensioneWrapper> uploadAsync()
        {
            // On success the server's ID replaces the local one before the review is added to the
            // event and reviewer, and the reviewer's status is updated. On failure an error is
            // shown and the same wrapper is returned unchanged. recensore must be set, which the
            // two-argument constructor does.
            PersistanceStorage.PersistanceStorage.recensioneWrapper upload = await PersistanceStorage.PersistanceStorage.Instance.postRecensione(this.getSerializedVersion());
            if (upload.isSuccessFull())
            {
                this.ID = upload.getID();
                this.evento.aggiungiRecensione(this);
                this.recensore.aggiungiRecensione(this);
                this.recensore.setStatus(upload.getStatus());
                return upload;
            }
            await App.mostraErrore("Si è verificato un errore: " + upload.code);
            return upload;
        }

        public override Dictionary<string, object> getUploadableVersion()
        {
            return new Dictionary<string, object>()
            {
                {"IDUtente", this.recensore.ID },
                {"IDLocale", this.evento.localeAssociato.ID },
                {"IDEvento", this.evento.ID },
                {"titolo", this.titolo },
                {"descrizione", this.descrizione },
                {"dataEvento", this.evento.InizioEvento},
                {"data", this.data },
                {"voto", this.voto }
            };
        }

        public int CompareTo(Recensione other)
        {
            // Compares data ascending, so a sort puts the oldest review first.
            return this.data.CompareTo(other.data);
        }
    }

}

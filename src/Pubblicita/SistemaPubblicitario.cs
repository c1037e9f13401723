/*
 * Interleaves ad placeholders into lists of events and venues and supplies ad unit identifiers.
 * aggiungiPubblicita picks a builder from the element type's simple name. Each builder wraps every
 * item in an EventoPubblicitario or LocalePubblicitario and inserts a wrapper holding null before
 * every CELLBEFOREADD-th item. rimuoviPublicita reverses this for events by keeping only the
 * non-null wrapped items. The wrappers' properties forward to the wrapped model or return empty
 * values, so an ad slot can sit in the same list as real entries.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using Plugin.Settings;
using Hangover;
using Hangover.Model;
using Hangover.PersistanceStorage;

namespace Hangover.Pubblicita
{
    public class SistemaPubblicitario
    {
        /// <summary>
        /// Master switch read by both list builders; when false, items are still wrapped but no ad
        /// slots are inserted.
        /// </summary>
        public readonly bool CANDISPLAYAD = true;
        /// <summary>
        /// Number of real items between consecutive ad slots; must be non-zero, since the builders
        /// take the index modulo this value.
        /// </summary>
        public readonly int CELLBEFOREADD = 4;

        /// <summary>
        /// Single shared instance, created once by the static constructor; the class holds no
        /// mutable state.
        /// </summary>
        private static readonly SistemaPubblicitario instance;
        public static SistemaPubblicitario Instance { get { return instance; } }

        static SistemaPubblicitario()
        {
            instance = new SistemaPubblicitario();
        }

        /// <summary>
        /// Dispatches on the runtime collection's first generic argument, compared by simple type
        /// name without namespace, so the argument must be a constructed generic type such as
        /// List&lt;Evento&gt;. For Evento and Locale it must be a List of that type for the cast to
        /// succeed. Collections already made of wrappers are returned unchanged, so calling this
        /// twice does not add a second set of ad slots. Any other element type throws
        /// NotImplementedException.
        /// </summary>
        public object aggiungiPubblicita<T>( ICollection<T> collezione)
        {
            switch (collezione.GetType().GenericTypeArguments[0].Name)
            {
                case "Evento":
                    return generaListaPublicitariaEventi(collezione as List<Evento>);

                case "Locale":
                    return generaListaPublicitariaLocali(collezione as List<Locale>);

                case "EventoPubblicitario":
                    return collezione;

                case "LocalePubblicitario":
                    return collezione;

                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Only event wrapper lists are handled; venue wrapper lists and any other element type
        /// throw NotImplementedException.
        /// </summary>
        public object rimuoviPublicita<T>(ICollection<T> collezione)
        {
            switch (collezione.GetType().GenericTypeArguments[0].Name)
            {
                case "EventoPubblicitario":
                    return rimuoviPubblicitaEventi(collezione as List<EventoPubblicitario>);

                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Keeps the wrapped events in their original order and drops every ad slot, that is every
        /// wrapper whose evento is null; an empty list gives an empty result.
        /// </summary>
        private List<Evento> rimuoviPubblicitaEventi(List<EventoPubblicitario> lista)
        {
            List<Evento> result = new List<Evento>();

            foreach (var riga in lista)
            {
                if(riga.evento != null)
                {
                    result.Add(riga.evento);
                }
            }

            return result;
        }

        

        /// <summary>
        /// Inserts an ad slot before index i whenever i is a non-zero multiple of CELLBEFOREADD, so
        /// ads never lead or trail the list. With 10 events and CELLBEFOREADD 4 the result is E0 E1
        /// E2 E3 Ad E4 E5 E6 E7 Ad E8 E9, which is 12 entries; with exactly 4 events no ad is
        /// added.
        /// </summary>
        private List<EventoPubblicitario> generaListaPublicitariaEventi(List<Evento> eventi)
        {
            List<EventoPubblicitario> result = new List<EventoPubblicitario>();

            if (eventi.Count == 0) { return result; }

            for (int i = 0; i < eventi.Count; i++)
            {
                // The i != 0 test stops index 0, a multiple of every value, from producing a
                // leading ad.
                if(i!=0 && i%CELLBEFOREADD==0 && CANDISPLAYAD)
                {
                    result.Add(new EventoPubblicitario(null));
                }

                result.Add(new EventoPubblicitario(eventi[i]));
            }

            return result;
        }

        /// <summary>
        /// Same placement rule as the event builder, applied to venues.
        /// </summary>
        private List<LocalePubblicitario> generaListaPublicitariaLocali(List<Locale> clubs)
        {
            List<LocalePubblicitario> result = new List<LocalePubblicitario>();

            if (clubs.Count == 0) { return result; }

            for (int i = 0; i < clubs.Count; i++)
            {
                if (i != 0 && i % CELLBEFOREADD == 0 && CANDISPLAYAD)
                {
                    result.Add(new LocalePubblicitario(null));
                }

                result.Add(new LocalePubblicitario(clubs[i]));
            }

            return result;
        }

        /// <summary>
        /// Event row that is either a real event or, when evento is null, an ad slot. Each getter
        /// below forwards to the event or returns a neutral default: an empty string, zero,
        /// transparent, default DateTime or false.
        /// </summary>
        public class EventoPubblicitario
        {
            public Evento evento;

            public bool isFinito(long oggi)
            {
                if (evento != null)
                {
                    return evento.isFinito(oggi); 
                }
                else
                {
                    return false;
                }
            }

            public bool isOggi(System.DateTime date)
            {
                if (evento != null)
                {
                    return evento.isOggi(date); 
                }
                else
                {
                     return false;
                }
            }

            public EventoPubblicitario(Evento evento)
            {
                this.evento = evento;
            }

            /// <summary>
            /// shouldDisplayEvent and shouldDisplayAd are always opposite, both derived only from
            /// whether evento is null.
            /// </summary>
            public bool shouldDisplayEvent
            {
                get
                {
                    return evento != null?true:false;
                }
            }

            public bool shouldDisplayAd
            {
                get {
                    return evento == null ? true : false;
                }
            }

            public Color getOutlineColor {
                get
                {
                    if (evento != null) {
                        return evento.getOutlineColor;
                    }
                    else
                    {
                        return Color.Transparent;
                    }
                }
            }

            public string getImmagine
            {
                get
                {
                    if (evento != null)
                    {
                        return evento.getImmagine;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public System.DateTime dataInizioEvento
            {
                get
                {
                    if (evento != null)
                    {
                        return evento.dataInizioEvento;
                    }
                    else
                    {
                        // Default DateTime, which is DateTime.MinValue, for an ad slot.
                        return new System.DateTime();
                    }
                }
            }

            public string NomeEvento
            {
                get
                {
                    if (evento != null)
                    {
                        return evento.NomeEvento;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public string NomeLocale
            {
                get
                {
                    if(evento != null)
                    {
                        return evento.NomeLocale;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public string Distanza
            {
                get
                {
                    if (evento != null)
                    {
                        // Forwards the event's text description of the distance; getDistanza below
                        // gives the raw numeric value, 0 for an ad slot.
                        return evento.getDescrizioneDistanza();
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public string Genere
            {
                get
                {
                    if (evento != null)
                    {
                        return evento.Genere;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public string Artista
            {
                get
                {
                    if (evento != null)
                    {
                        return evento.Artista;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public double getDistanza
            {
                get
                {
                    if (evento != null)
                    {
                        return evento.distanza;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            public string getMedia
            {
                get
                {
                    if (evento != null)
                    {
                        return evento.getMedia;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public string getPrezzo
            {
                get
                {
                    if (evento != null)
                    {
                        // The event price is returned as text through ToString, so its format
                        // follows that value's ToString.
                        return evento.getPrezzo.ToString();
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }

        /// <summary>
        /// Venue counterpart of EventoPubblicitario: a null locale marks an ad slot, and getters
        /// fall back to empty strings, false or white.
        /// </summary>
        public class LocalePubblicitario
        {
            public Locale locale;

            public LocalePubblicitario(Locale locale)
            {
                this.locale = locale;
            }

            public bool shouldDisplayAd
            {
                get {
                    return locale == null ? true : false;
                }
            }

            public bool shouldDisplayLocale
            {
                get
                {
                    return locale != null ? true : false;
                }
            }

            public string getPreferiti
            {
                get
                {
                    if(locale != null)
                    {
                        // Only a non-empty k_preferiscono produces a label; for example 3 entries
                        // give "Preferito da: 3", while zero entries and ad slots give an empty
                        // string.
                        if(locale.k_preferiscono.Count != 0)
                        {
                            return "Preferito da: " + locale.k_preferiscono.Count.ToString();
                        }
                        else
                        {
                            return "";
                        }
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            /// <summary>
            /// An ad slot cannot be added to the favourites.
            /// </summary>
            public bool canBeAddedToFavourite
            {
                get
                {
                    return locale != null ? locale.canBeAddedToFavourite : false;
                }
            }

            public Color coloreStato
            {
                get {
                    if(locale != null)
                    {
                        return locale.coloreStato;
                    }
                    else
                    {
                        // Venue ad slots get white here, while event ad slots get a transparent
                        // outline.
                        return Color.White;
                    }
                }
            }

            public string statoApertura
            {
                get
                {
                    if (locale != null)
                    {
                        return locale.statoApertura;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public string Nome
            {
                get
                {
                    if (locale != null)
                    {
                        return locale.Nome;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public string getImmagine
            {
                get
                {
                    if (locale != null)
                    {
                        // Reads the venue's url_immagine field directly, whereas the event wrapper
                        // forwards the event's getImmagine.
                        return locale.url_immagine;
                    }
                    else
                    {
                        return "";
                    }
                }
            }

            public string Citta
            {
                get
                {
                    if (locale != null)
                    {
                        return locale.Città;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }

        /// <summary>
        /// In development builds returns one fixed banner id regardless of platform. Otherwise the
        /// id depends on the platform, and platforms other than iOS and Android throw
        /// NotImplementedException.
        /// </summary>
        public static string getBannerId()
        {
            if (App.DEVELOPMENT)
            {
                return "ca-app-pub-3940256099942544/2934735716";
            }
            else
            {
                if (App.isIosPlatform())
                {
                    return "<IOS_BANNER_AD_UNIT_ID>";
                }
                else if (App.isAndroidPlatform())
                {
                    return "<ANDROID_BANNER_AD_UNIT_ID>";
                }
                else
                {
                    throw new System.NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Unlike getBannerId, ignores App.DEVELOPMENT and always chooses by platform; other
        /// platforms throw NotImplementedException.
        /// </summary>
        public static string getAppAddId()
        {
            if (App.isIosPlatform())
            {
                return "<IOS_ADMOB_APP_ID>";
            }
            else if(App.isAndroidPlatform())
            {
                return "<ANDROID_ADMOB_APP_ID>";
            }
            else
            {
                throw new System.NotImplementedException();
            }
        }
    }
}

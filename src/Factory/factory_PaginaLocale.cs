/*
 * Builds the content of a venue page: a list of bold option rows and the venue's map.
 * generaListaOpzioniProvvisoria always starts with a Posizione row and adds one more row for each
 * of phone, email, website and Facebook page that holds text. generaListaOpzioniLocale reuses that
 * list and puts an Eventi row in front of it. inizializzaMappaLocale shows the venue's pin and
 * centres the map on the venue's coordinates, and one shared instance built by the static
 * constructor serves all callers.
 */
using System.Collections.Generic;
using Hangover.Model;
using static Hangover.Sistema.Sistema;
using Hangover.View;
using Xamarin.Forms;

namespace Hangover.Factory
{
    public class factory_PaginaLocale
    {
        /// <summary>
        /// Shared instance; the static constructor sets it once, before Instance is first read.
        /// </summary>
        static readonly factory_PaginaLocale instance;

        static factory_PaginaLocale()
        {
            instance = new factory_PaginaLocale();
        }

        public static factory_PaginaLocale Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Every row uses the same text for Chiave and Id and an empty Parametro, and null and
        /// empty fields are both skipped. For example, a venue with only Telefono and SitoWeb set
        /// gives Posizione, Telefono, Sito Web.
        /// </summary>
        public List<RigaBold> generaListaOpzioniProvvisoria(Locale locale)
        {
            List<RigaBold> Result = new List<RigaBold>();
            Result.Add(new RigaBold()
            {
                Chiave = "Posizione",
                Id = "Posizione",
                Parametro = "",
                font = Font.SystemFontOfSize(NamedSize.Medium, FontAttributes.Bold)
            });

            if (!string.IsNullOrEmpty(locale.Telefono))
                Result.Add(new RigaBold()
                {
                    Chiave = "Telefono",
                    Id = "Telefono",
                    Parametro = "",
                    font = Font.SystemFontOfSize(NamedSize.Medium, FontAttributes.Bold)
                });
            if (!string.IsNullOrEmpty(locale.EmailLocale))
                Result.Add(new RigaBold()
                {
                    Chiave = "Email",
                    Id = "Email",
                    Parametro = "",
                    font = Font.SystemFontOfSize(NamedSize.Medium, FontAttributes.Bold)
                });
            if (!string.IsNullOrEmpty(locale.SitoWeb))
                Result.Add(new RigaBold()
                {
                    Chiave = "Sito Web",
                    Id = "Sito Web",
                    Parametro = "",
                    font = Font.SystemFontOfSize(NamedSize.Medium, FontAttributes.Bold)
                });
            if (!string.IsNullOrEmpty(locale.PaginaFacebook))
                Result.Add(new RigaBold()
                {
                    Chiave = "Pagina Facebook",
                    Id = "Pagina Facebook",
                    Parametro = "",
                    font = Font.SystemFontOfSize(NamedSize.Medium, FontAttributes.Bold)
                });
            return Result;
        }

        public List<RigaBold> generaListaOpzioniLocale(Locale locale)
        {
            List<RigaBold> Result = generaListaOpzioniProvvisoria(locale);
            // Inserting at index 0 puts Eventi above Posizione. Parametro carries the event count
            // as text, for example "3" for three events, so locale.eventi must not be null.
            Result.Insert(0, new RigaBold()
            {
                Chiave = "Eventi",
                Id = "Eventi",
                Parametro = locale.eventi.Count.ToString(),
                font = Font.SystemFontOfSize(NamedSize.Medium, FontAttributes.Bold)
            });
            return Result;
        }

        public void inizializzaMappaLocale(Locale input, map_mappaPersonalizzata mappa)
        {
            // The map is refreshed with a one-element list, so only this venue's pin is passed to
            // it.
            mappa.aggiornaMappa(new List<view_PinHangover>() {input.getPin()});
            mappa.centraMappa(input.latitude, input.longitude);
        }
    }
}

/*
 * Describes a notification and opens the page for the object it carries. mostraContenutoNotifica
 * pushes that page onto the navigation stack of App.menu.CurrentPage, and paginaDaVisualizzare
 * picks the page from the runtime class name of obj_associato.
 */
using Hangover.Factory;
using Hangover.Pagine;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Hangover.Model
{
    public class Notifica
    {
        public string tipo { get; set; }
        public string titolo { get; set; }
        public string testo { get; set; }
        public string url_img { get; set; }
        public Object obj_associato { get; set;}

        public Notifica() { }

        /// <summary>
        /// Mostra la nuova pagina che corrisponde al contenuto della notifica
        /// </summary>
        public async Task mostraContenutoNotifica()
        {
            INavigation navigazione = App.menu.CurrentPage.Navigation;
            // With no associated object nothing is pushed. The switch has only a "messaggio" case,
            // and every tipo ends the method here.
            if (obj_associato == null)
            {
                switch (this.tipo)
                {
                    case "messaggio":
                        return;
                }
            }
            else {
                ContentPage contenutoDaMostrare = this.paginaDaVisualizzare();
                if (contenutoDaMostrare != null)
                    await navigazione.PushAsync(contenutoDaMostrare);
            }

        }

        public ContentPage paginaDaVisualizzare()
        {
            ContentPage contenutoDaMostrare = null;
            // Matches the class's simple name, so only Locale, Evento and Utente are accepted and
            // any other type throws NotSupportedException. A null obj_associato throws
            // NullReferenceException here, which mostraContenutoNotifica avoids by checking first.
            switch (obj_associato.GetType().Name)
            {
                case "Locale":
                    contenutoDaMostrare = new cp_PaginaLocale(this.obj_associato as Locale);
                    break;
                case "Evento":
                    contenutoDaMostrare = new cp_PaginaEvento(this.obj_associato as Evento);
                    break;
                case "Utente":
                    contenutoDaMostrare = new cp_ProfiloAltroUtente(this.obj_associato as Utente);
                    break;
                default:
                    throw new NotSupportedException();
            }
            return contenutoDaMostrare;
        }
    }
}

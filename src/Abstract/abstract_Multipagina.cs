using Xamarin.Forms;

namespace Hangover.Abstract
{
    /// <summary>
    /// A page made of numbered steps, moved by a page_selector.
    /// </summary>
    public abstract class abstract_Multipagina : ContentPage
    {
        public int paginaCorrente { get; set; } = 1;
        public bool isChangingPage { get; set; }

        public abstract void incrementaPagina();
        public abstract void decrementaPagina();
    }
}

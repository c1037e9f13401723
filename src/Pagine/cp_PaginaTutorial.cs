using Hangover.Sistema;
using Xamarin.Forms;

namespace Hangover.Pagine
{
    /// <summary>
    /// Base for pages that show a tutorial once, unless the user has turned all tutorials off.
    /// </summary>
    public abstract class cp_PaginaTutorial : ContentPage
    {

        public abstract void mostraTutorial();

        /// <summary>
        /// Each appearing checks whether the page's tutorial is still to be shown.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            shouldSeeTutorial();
        }

        private void shouldSeeTutorial()
        {
            if (!Memoria.Instance.doesUserWantToSeeAnyTutorial())
            {
                return;
            }
            if (!Memoria.Instance.hasUserSeenTutorialonPage(this))
            {
                // Stored as seen first, as abstract_FirstPage does, so it is shown once.
                Memoria.Instance.salvaOggettoMemoria(Memoria.HAS_USER_SEEN + GetType().Name, true);
                mostraTutorial();
            }
        }
    }
}

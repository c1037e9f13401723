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
        /// Only calls the base, so shouldSeeTutorial is never triggered from here.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void shouldSeeTutorial()
        {
            if (!Memoria.Instance.doesUserWantToSeeAnyTutorial())
            {
                return;
            }
            if (!Memoria.Instance.hasUserSeenTutorialonPage(this))
            {
                mostraTutorial();
            }
        }
    }
}

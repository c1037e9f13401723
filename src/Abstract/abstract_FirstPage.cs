using System.Threading.Tasks;
using Hangover.Pagine;
using Hangover.Sistema;

namespace Hangover.Abstract
{
    /// <summary>
    /// The first page shown after login: on the first launch it opens the tutorial once.
    /// </summary>
    public abstract class abstract_FirstPage : abstract_menuPage
    {
        public async Task mostraTutorial()
        {
            if (!Memoria.Instance.isFirstBoot() || !Memoria.Instance.doesUserWantToSeeAnyTutorial())
            {
                return;
            }
            string chiave = Memoria.HAS_USER_SEEN + GetType().Name;
            if (Memoria.Instance.isInMemoria(chiave))
            {
                return;
            }
            Memoria.Instance.salvaOggettoMemoria(chiave, true);
            await Navigation.PushModalAsync(new cp_Tutorial());
        }
    }
}

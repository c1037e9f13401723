using Xamarin.Forms;

namespace Hangover.Celle
{
    /// <summary>
    /// List row showing a view_utente_orizzontale.
    /// </summary>
    public class cella_Utente : ViewCell
    {
        public cella_Utente()
        {
            View = new view_utente_orizzontale();
        }
    }
}

using Xamarin.Forms;
using Hangover.View;

namespace Hangover.Celle
{
    /// <summary>
    /// List row showing a view_biglietto.
    /// </summary>
    public class cella_Biglietto : ViewCell
    {
        public cella_Biglietto()
        {
            View = new view_biglietto();
        }
    }
}

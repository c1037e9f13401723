using Xamarin.Forms;
using Hangover.View;

namespace Hangover.Celle
{
    /// <summary>
    /// List row showing a view_notizia.
    /// </summary>
    public class cella_Notizia : ViewCell
    {
        public cella_Notizia()
        {
            View = new view_notizia();
        }
    }
}

using Xamarin.Forms;
using Hangover.View;

namespace Hangover.Celle
{
    /// <summary>
    /// List row showing a view_recensione.
    /// </summary>
    public class cella_recensione : ViewCell
    {
        public cella_recensione()
        {
            View = new view_recensione();
        }
    }
}

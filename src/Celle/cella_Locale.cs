using Xamarin.Forms;
using Hangover.View;

namespace Hangover.Celle
{
    /// <summary>
    /// List row showing a view_Locale.
    /// </summary>
    public class cella_Locale : ViewCell
    {
        public cella_Locale()
        {
            View = new view_Locale();
        }
    }
}

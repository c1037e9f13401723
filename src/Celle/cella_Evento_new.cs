using Xamarin.Forms;

namespace Hangover.Celle
{
    /// <summary>
    /// List row showing a view_evento_new.
    /// </summary>
    public class cella_Evento_new : ViewCell
    {
        public cella_Evento_new()
        {
            View = new view_evento_new();
        }
    }
}

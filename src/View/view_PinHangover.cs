/*
 * Map pin that carries icon, title and subtitle strings, plus its owning event in padre.
 */
using Hangover.Model;
using Xamarin.Forms.Maps;

namespace Hangover.View
{
    public class view_PinHangover : Pin
    {
        public string icon { get; set; }
        public string title { get; set; }
        public string subtitle { get; set; }
        public Model.Evento padre;
    }
}

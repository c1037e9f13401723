/*
 * Sorts events by InizioEvento in descending order, so an event that starts later comes before one
 * that starts earlier.
 */
using System.Collections.Generic;
using Hangover.Model;

namespace Hangover.Comparatori
{
    /// <summary>
    /// Latest start first.
    /// </summary>
    public class comparatore_EventiDataInizio : IComparer<Evento>
    {
        public int Compare(Evento x, Evento y)
        {
            // Passing y before x reverses the natural order.
            return y.InizioEvento.CompareTo(x.InizioEvento);
        }
    }
}

/*
 * Sorts events by FineEvento in descending order, so an event that ends later comes before one
 * that ends earlier.
 */
using System.Collections.Generic;
using Hangover.Model;

namespace Hangover.Comparatori
{
    /// <summary>
    /// Latest end first.
    /// </summary>
    public class comparatore_EventiDataFine : IComparer<Evento>
    {
        public int Compare(Evento x, Evento y)
        {
            // Passing y before x reverses the natural order.
            return y.FineEvento.CompareTo(x.FineEvento);
        }
    }
}

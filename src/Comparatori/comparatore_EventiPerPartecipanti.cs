/*
 * Sorts events by partecipantiTot in descending order, so the event with the largest participant
 * count comes first.
 */
using System.Collections.Generic;
using Hangover.Model;

namespace Hangover.Comparatori
{
    /// <summary>
    /// Most participants first.
    /// </summary>
    public class comparatore_EventiPerPartecipanti : IComparer<Evento>
    {
        public int Compare(Evento x, Evento y)
        {
            // Passing y before x reverses the natural order.
            return y.partecipantiTot.CompareTo(x.partecipantiTot);
        }
    }
}

/*
 * Sorts clubs by the number of users in k_preferiscono, largest first.
 */
using System.Collections.Generic;
using Hangover.Model;

namespace Hangover.Comparatori
{
    /// <summary>
    /// Most favourited club first.
    /// </summary>
    public class comparatore_LocalePreferiti : IComparer<Locale>
    {
        public int Compare(Locale x, Locale y)
        {
            // A null k_preferiscono counts as zero, so a club with no list sorts with the clubs
            // that have no followers.
            return (y.k_preferiscono?.Count ?? 0).CompareTo(x.k_preferiscono?.Count ?? 0);
        }
    }
}

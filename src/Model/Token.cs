/*
 * Holds an access token, and isExpired turns true once the local clock passes data_scadenza.
 */
using System;

namespace Hangover.Model
{
    public class Token
    {
        public string token { get; set; }

        public double tempo_alla_scadenza { get; set; }

        public DateTime data_scadenza { get; set; }

        public bool isExpired()
        {
            return DateTime.Now > this.data_scadenza;
        }

    }
}

/*
 * Filters a collection by a case-insensitive substring of a name field, picking the field from the
 * collection's first generic type argument. A singleton instance exposes the one search method,
 * and a blank query returns the collection unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hangover.Model;
using static Hangover.Pubblicita.SistemaPubblicitario;

namespace Hangover.Ricerca
{
    public class Ricerca
    {
        private static readonly Ricerca instance = new Ricerca();
        public static Ricerca Instance {
            get => instance;
        }

        /// <summary>
        /// The result is typed Object because it is either the input collection itself or a new
        /// List of matches. Each case casts collezione, so it must really be a List of that element
        /// type.
        /// </summary>
        public Object ricerca<T>(String cercato, ICollection<T> collezione)
        {
            if (String.IsNullOrWhiteSpace(cercato) || String.IsNullOrEmpty(cercato))
            {
                return collezione;
            }

            // The simple type name picks the fields. For example, a List<Utente> searched for
            // "ros" keeps users whose Nome or Cognome contains "ros" in any letter case.
            switch (collezione.GetType().GenericTypeArguments[0].Name)
            {
                case "EventoPubblicitario":
                    return ((List<EventoPubblicitario>)collezione).FindAll(evento => evento.NomeEvento.ToLower().Contains(cercato.ToLower()));

                case "Evento":
                    return ((List<Evento>)collezione).FindAll(evento => evento.NomeEvento.ToLower().Contains(cercato.ToLower()));

                case "Locale":
                    return ((List<Locale>)collezione).FindAll(locale => locale.Nome.ToLower().Contains(cercato.ToLower()));

                case "LocalePubblicitario":
                    return ((List<LocalePubblicitario>)collezione).FindAll(locale => locale.Nome.ToLower().Contains(cercato.ToLower()));

                case "Utente":
                    return ((List<Utente>)collezione).FindAll(user => user.Nome.ToLower().Contains(cercato.ToLower()) || user.Cognome.ToLower().Contains(cercato.ToLower()));
            }

            // Any element type whose name matches no case ends here.
            throw new NotSupportedException();
        }
    }
}

/*
 * Abstract abstract_Nodo subclass for items whose price subclasses compute for a given user.
 */
using Hangover.Abstract;
using Hangover.Model;

namespace Hangover.SistemaPagamenti
{
    public abstract class abstract_Acquistabile : abstract_Nodo
    {
        protected abstract_Acquistabile()
        {

        }

        public abstract double getPrezzo(Utente user);
    }
}

namespace Hangover.Abstract
{
    /// <summary>
    /// Profile data given by an outside sign-in service, used to prefill a new user.
    /// </summary>
    public abstract class abstract_ServiceWrapper
    {
        public abstract string getNome();
        public abstract string getCognome();
        public abstract string getSesso();
        public abstract string getImmagineProfilo();
        public abstract string getEmail();
    }
}

namespace Hangover.Interface
{
    /// <summary>
    /// A page that sends an anonymous user to sign up; goRegistrazione tells whether it did.
    /// </summary>
    public interface ICaptureUser
    {
        bool goRegistrazione();
    }
}

// Stand-in for Plugin.FacebookClient (sign-in service: plain stand-in). The Facebook profile is the
// JSON in HANGOVER_FACEBOOK (id, first_name, last_name, email, gender, picture); when it is unset
// the request answers Canceled, as when a person closes the Facebook dialog. The token is derived
// from the profile id, so the server's OAuth sign-in maps it to the same account each time.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace Plugin.FacebookClient
{
    public enum FacebookActionStatus
    {
        Completed,
        Canceled
    }

    public enum FacebookPermissionType
    {
        Read
    }

    public class FacebookResponse<T>
    {
        public FacebookActionStatus Status { get; set; }
        public T Data { get; set; }
    }

    public interface IFacebookClient
    {
        string ActiveToken { get; }
        string ActiveUserId { get; }
        DateTime TokenExpirationDate { get; }
        Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions, FacebookPermissionType permissionType = FacebookPermissionType.Read);
        void Logout();
    }

    public static class CrossFacebookClient
    {
        public static IFacebookClient Current { get; } = new FacebookClientStandIn();
    }

    class FacebookClientStandIn : IFacebookClient
    {
        public string ActiveToken { get; private set; }
        public string ActiveUserId { get; private set; }
        public DateTime TokenExpirationDate { get; private set; }

        [DataContract]
        class Profilo
        {
            [DataMember]
            public string id;
        }

        // Answers the profile (it holds every field the app asks for) and opens the session; as the
        // Facebook dialog does, it answers after the caller has gone on.
        public async Task<FacebookResponse<string>> RequestUserDataAsync(string[] fields, string[] permissions, FacebookPermissionType permissionType = FacebookPermissionType.Read)
        {
            await Task.Yield();
            string profilo = Environment.GetEnvironmentVariable("HANGOVER_FACEBOOK");
            if (string.IsNullOrEmpty(profilo))
                return new FacebookResponse<string> { Status = FacebookActionStatus.Canceled };

            var utente = (Profilo)new DataContractJsonSerializer(typeof(Profilo)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(profilo)));
            ActiveUserId = utente.id;
            ActiveToken = "fb-" + ActiveUserId;
            // Facebook's long-lived user tokens last 60 days.
            TokenExpirationDate = DateTime.Now.AddDays(60);
            return new FacebookResponse<string> { Status = FacebookActionStatus.Completed, Data = profilo };
        }

        public void Logout()
        {
            ActiveToken = null;
            ActiveUserId = null;
        }
    }
}

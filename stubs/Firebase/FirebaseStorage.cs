// Stands in for the Firebase.Storage client: files are uploaded to and read from the /storage/
// endpoints of the stand-in server (stubs/Server) at Firebase.Auth.FirebaseConfig.Server.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Firebase.Auth;

namespace Firebase.Storage
{
    public class FirebaseStorageOptions
    {
        public Func<Task<string>> AuthTokenAsyncFactory { get; set; }
    }

    public class FirebaseStorage
    {
        private readonly FirebaseStorageOptions options;

        /// <summary>
        /// The stand-in server keeps one store, so the bucket is not used.
        /// </summary>
        public FirebaseStorage(string bucket, FirebaseStorageOptions options = null)
        {
            this.options = options ?? new FirebaseStorageOptions();
        }

        public FirebaseStorageReference Child(string name)
        {
            return new FirebaseStorageReference(options, name.Trim('/'));
        }
    }

    public class FirebaseStorageReference
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly FirebaseStorageOptions options;
        private readonly string percorso;

        internal FirebaseStorageReference(FirebaseStorageOptions options, string percorso)
        {
            this.options = options;
            this.percorso = percorso;
        }

        public FirebaseStorageReference Child(string name)
        {
            return new FirebaseStorageReference(options, percorso + "/" + name.Trim('/'));
        }

        /// <summary>
        /// Uploads the stream and answers its download URL.
        /// </summary>
        public async Task<string> PutAsync(Stream stream)
        {
            HttpResponseMessage risposta = await http.PostAsync(await url(), new StreamContent(stream));
            risposta.EnsureSuccessStatusCode();
            return await risposta.Content.ReadAsStringAsync();
        }

        private async Task<string> url()
        {
            string indirizzo = FirebaseConfig.Server + "storage/" + percorso;
            if (options.AuthTokenAsyncFactory != null)
                indirizzo += "?auth=" + Uri.EscapeDataString(await options.AuthTokenAsyncFactory() ?? "");
            return indirizzo;
        }
    }
}

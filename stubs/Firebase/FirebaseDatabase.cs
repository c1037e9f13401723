// Stands in for the Firebase.Database client (FirebaseDatabase.net): it reads and writes the JSON
// tree of the stand-in server (stubs/Server) with the Firebase REST calls (<path>.json, ?auth=,
// orderBy + equalTo).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Firebase.Database.Query;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseOptions
    {
        public Func<Task<string>> AuthTokenAsyncFactory { get; set; }
    }

    public class FirebaseObject<T>
    {
        public FirebaseObject(string key, T obj)
        {
            Key = key;
            Object = obj;
        }

        public string Key { get; }
        public T Object { get; }
    }

    public class FirebaseClient
    {
        internal readonly string baseUrl;
        internal readonly FirebaseOptions options;

        public FirebaseClient(string baseUrl, FirebaseOptions options = null)
        {
            this.baseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
            this.options = options ?? new FirebaseOptions();
        }

        public FirebaseQuery Child(string path)
        {
            return new FirebaseQuery(this, path.Trim('/'), new Dictionary<string, string>());
        }
    }
}

namespace Firebase.Database.Query
{
    public class FirebaseQuery
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly FirebaseClient client;
        private readonly string path;
        private readonly Dictionary<string, string> parametri;

        internal FirebaseQuery(FirebaseClient client, string path, Dictionary<string, string> parametri)
        {
            this.client = client;
            this.path = path;
            this.parametri = parametri;
        }

        public FirebaseQuery OrderBy(string child) => con("orderBy", child);
        /// <summary>
        /// Only strings can be matched in this stub; the library also has EqualTo overloads for
        /// numbers and booleans.
        /// </summary>
        public FirebaseQuery EqualTo(string value) => con("equalTo", value);

        /// <summary>
        /// The children of the node (none when it is missing), each with its key.
        /// </summary>
        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>()
        {
            JToken nodo = JToken.Parse(await invia(HttpMethod.Get, null));
            IEnumerable<KeyValuePair<string, JToken>> figli = nodo is JArray lista
                ? lista.Select((valore, i) => new KeyValuePair<string, JToken>(i.ToString(), valore))
                : (nodo as JObject) ?? new JObject();
            return figli.Where(figlio => figlio.Value.Type != JTokenType.Null)
                .Select(figlio => new FirebaseObject<T>(figlio.Key, figlio.Value.ToObject<T>())).ToList();
        }

        /// <summary>
        /// The node itself; default(T) when it is missing.
        /// </summary>
        public async Task<T> OnceSingleAsync<T>()
        {
            return JsonConvert.DeserializeObject<T>(await invia(HttpMethod.Get, null));
        }

        public Task PutAsync(object data) => invia(HttpMethod.Put, data);

        public Task PatchAsync(object data) => invia(new HttpMethod("PATCH"), data);

        /// <summary>
        /// Adds the object under a new push id, which is the Key of the answer.
        /// </summary>
        public async Task<FirebaseObject<T>> PostAsync<T>(T obj)
        {
            // Here the key always comes from the server's answer to a POST, whereas by default the
            // library generates the push id on the client and writes the object with a PUT.
            return new FirebaseObject<T>((string)JObject.Parse(await invia(HttpMethod.Post, obj))["name"], obj);
        }

        public Task DeleteAsync() => invia(HttpMethod.Delete, null);

        private FirebaseQuery con(string nome, string valore)
        {
            return new FirebaseQuery(client, path, new Dictionary<string, string>(parametri) { [nome] = JsonConvert.SerializeObject(valore) });
        }

        /// <summary>
        /// A string that is already JSON is sent as it is; anything else is serialized.
        /// </summary>
        private static string json(object data)
        {
            if (data is string testo)
            {
                try
                {
                    JToken.Parse(testo);
                    return testo;
                }
                catch (JsonReaderException)
                {
                }
            }
            return JsonConvert.SerializeObject(data);
        }

        private async Task<string> invia(HttpMethod metodo, object data)
        {
            var query = new Dictionary<string, string>(parametri);
            if (client.options.AuthTokenAsyncFactory != null)
                query["auth"] = await client.options.AuthTokenAsyncFactory();
            string url = client.baseUrl + path + ".json";
            if (query.Count > 0)
                url += "?" + string.Join("&", query.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? "")));
            var richiesta = new HttpRequestMessage(metodo, url);
            if (metodo != HttpMethod.Get && metodo != HttpMethod.Delete)
                richiesta.Content = new StringContent(json(data), Encoding.UTF8, "application/json");
            HttpResponseMessage risposta = await http.SendAsync(richiesta);
            // A failed request throws HttpRequestException here; the library throws its own
            // FirebaseException carrying the request and response data.
            risposta.EnsureSuccessStatusCode();
            return await risposta.Content.ReadAsStringAsync();
        }
    }
}

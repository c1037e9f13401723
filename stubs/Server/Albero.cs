// Stand-in for the Firebase Realtime Database store: one JSON tree kept in memory, saved to a file
// after every change. Paths are keys joined by '/'. As in Firebase, lists are kept as objects with
// index keys, nulls and empty objects are not kept, and objects whose keys are small integers are
// answered as arrays.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Hangover.Backend
{
    public class Albero
    {
        private const string CARATTERI = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        private readonly JsonObject radice;
        private readonly string file;
        private long ultimoPush;

        public Albero(JsonNode dati, string file)
        {
            radice = Normalizza(dati) as JsonObject ?? new JsonObject();
            this.file = file;
            Salva();
        }

        private static string[] Segmenti(string percorso) => (percorso ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// The node at the path (null when missing). With orderBy (a child path) only the children
        /// whose value there equals equalTo are answered.
        /// </summary>
        public JsonNode Leggi(string percorso, string orderBy = null, JsonNode equalTo = null)
        {
            lock (radice)
            {
                JsonNode nodo = Trova(radice, Segmenti(percorso));
                if (orderBy == null)
                    return Esporta(nodo);
                var filtrato = new JsonObject();
                foreach (var figlio in nodo as JsonObject ?? new JsonObject())
                {
                    if (equalTo == null || JsonNode.DeepEquals(Trova(figlio.Value, Segmenti(orderBy)), equalTo))
                        filtrato[figlio.Key] = Esporta(figlio.Value);
                }
                return filtrato;
            }
        }

        /// <summary>
        /// Replaces the node at the path; null deletes it.
        /// </summary>
        public void Scrivi(string percorso, JsonNode valore)
        {
            lock (radice)
            {
                Imposta(Segmenti(percorso), Normalizza(valore));
                Salva();
            }
        }

        /// <summary>
        /// Replaces each named child (a name may be a path); a null value deletes that child.
        /// </summary>
        public void Aggiorna(string percorso, JsonObject figli)
        {
            lock (radice)
            {
                foreach (var figlio in figli)
                    Imposta(Segmenti(percorso + "/" + figlio.Key), Normalizza(figlio.Value));
                Salva();
            }
        }

        /// <summary>
        /// Adds the value under a new push id (time-ordered, unique) and answers the id.
        /// </summary>
        public string Aggiungi(string percorso, JsonNode valore)
        {
            lock (radice)
            {
                long tempo = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ultimoPush + 1);
                ultimoPush = tempo;
                var id = new char[20];
                for (int i = 7; i >= 0; i--, tempo /= 64)
                    id[i] = CARATTERI[(int)(tempo % 64)];
                for (int i = 8; i < 20; i++)
                    id[i] = CARATTERI[RandomNumberGenerator.GetInt32(64)];
                Imposta(Segmenti(percorso + "/" + new string(id)), Normalizza(valore));
                Salva();
                return new string(id);
            }
        }

        private void Imposta(string[] segmenti, JsonNode valore)
        {
            if (segmenti.Length == 0)
            {
                radice.Clear();
                foreach (var figlio in (valore as JsonObject)?.ToList() ?? new())
                {
                    ((JsonObject)valore).Remove(figlio.Key);
                    radice[figlio.Key] = figlio.Value;
                }
                return;
            }
            var catena = new List<JsonObject> { radice };
            for (int i = 0; i < segmenti.Length - 1; i++)
            {
                var figlio = catena[i][segmenti[i]] as JsonObject;
                if (figlio == null)
                {
                    if (valore == null)
                        return;
                    catena[i][segmenti[i]] = figlio = new JsonObject();
                }
                catena.Add(figlio);
            }
            if (valore != null)
            {
                catena[^1][segmenti[^1]] = valore;
                return;
            }
            catena[^1].Remove(segmenti[^1]);
            // parents left empty go too
            for (int i = catena.Count - 1; i > 0 && catena[i].Count == 0; i--)
                catena[i - 1].Remove(segmenti[i - 1]);
        }

        private static JsonNode Trova(JsonNode nodo, string[] segmenti)
        {
            foreach (string segmento in segmenti)
                nodo = (nodo as JsonObject)?[segmento];
            return nodo;
        }

        private static JsonNode Normalizza(JsonNode nodo)
        {
            IEnumerable<KeyValuePair<string, JsonNode>> figli = nodo is JsonArray lista
                ? lista.Select((valore, i) => KeyValuePair.Create(i.ToString(), valore))
                : nodo as JsonObject;
            if (figli == null)
                return nodo?.DeepClone();
            var risultato = new JsonObject();
            foreach (var figlio in figli)
            {
                var valore = Normalizza(figlio.Value);
                if (valore != null)
                    risultato[figlio.Key] = valore;
            }
            return risultato.Count == 0 ? null : risultato;
        }

        private static JsonNode Esporta(JsonNode nodo)
        {
            if (nodo is not JsonObject oggetto || oggetto.Count == 0)
                return nodo?.DeepClone();
            var indici = oggetto.Select(figlio => int.TryParse(figlio.Key, NumberStyles.None, CultureInfo.InvariantCulture, out int i) && i.ToString() == figlio.Key ? i : -1).ToList();
            if (indici.All(i => i >= 0) && indici.Max() < 2 * indici.Count)
            {
                var lista = new JsonArray();
                for (int i = 0; i <= indici.Max(); i++)
                    lista.Add(Esporta(oggetto[i.ToString()]));
                return lista;
            }
            var risultato = new JsonObject();
            foreach (var figlio in oggetto)
                risultato[figlio.Key] = Esporta(figlio.Value);
            return risultato;
        }

        private void Salva()
        {
            File.WriteAllText(file, radice.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }
}

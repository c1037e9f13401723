// Stand-in for the app's backend: the Firebase project (Realtime Database REST API, Authentication,
// Storage) and the REST functions the app calls at PersistanceStorage.URLREST. Run it with
// `dotnet run --project stubs/Server` (http://127.0.0.1:5080, or --urls URL; --dati FILE starts from
// that saved file when it exists, otherwise every start begins from seed.json and saves to data.json).
//
// Tests start it in process on a free port:
//   var app = Server.Crea(new[] { "--urls", "http://127.0.0.1:0" }, fileDati);
//   await app.StartAsync();
//   string url = app.Urls.First() + "/";   // the bound address, e.g. http://127.0.0.1:41234
//   ... await app.StopAsync();
using System.Text.Json.Nodes;

namespace Hangover.Backend
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            var app = Crea(args);
            app.Start();
            Console.WriteLine("Server in ascolto su " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        // seed.json was written on this day: its dates (ms, later than 2023, so not the birth dates)
        // move by the days passed since, so that the seeded events stay ahead of today.
        static readonly DateTime GIORNOSEED = new DateTime(2026, 12, 18);

        static void Attualizza(JsonNode nodo, long spostamento)
        {
            foreach (var figlio in (nodo as JsonObject)?.ToList() ?? new List<KeyValuePair<string, JsonNode>>())
            {
                if (figlio.Value is JsonValue valore && valore.TryGetValue(out long data) && data > 1700000000000)
                    nodo[figlio.Key] = data + spostamento;
                else
                    Attualizza(figlio.Value, spostamento);
            }
        }

        /// <summary>
        /// Builds the server: seed.json (next to the program) loaded into memory, saved after every change
        /// to fileDati (default data.json in the content root), or to the --dati file.
        /// </summary>
        public static WebApplication Crea(string[] args, string fileDati = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (builder.Configuration["urls"] == null)
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            string dati = builder.Configuration["dati"];
            string sorgente = dati != null && File.Exists(dati) ? dati : Path.Combine(AppContext.BaseDirectory, "seed.json");
            JsonNode radice = JsonNode.Parse(File.ReadAllText(sorgente));
            if (sorgente != dati)
                Attualizza(radice, (long)(DateTime.UtcNow.Date - GIORNOSEED).TotalMilliseconds);
            var albero = new Albero(radice, dati ?? fileDati ?? Path.Combine(builder.Environment.ContentRootPath, "data.json"));
            var accessi = new Accessi(albero);
            var app = builder.Build();

            app.UseRouting();

            app.MapPost("/auth/{azione}", async (HttpContext context, string azione) =>
            {
                var corpo = await JsonNode.ParseAsync(context.Request.Body);
                string Campo(string nome) => (string)corpo?[nome];
                JsonObject risposta = azione switch
                {
                    "signUp" => accessi.Registra(Campo("email"), Campo("password")),
                    "signIn" => accessi.Accedi(Campo("email"), Campo("password")),
                    "anonymous" => accessi.Anonimo(),
                    "oauth" => accessi.AccediConToken(Campo("provider"), Campo("token")),
                    "reset" => accessi.RecuperaPassword(Campo("email")),
                    _ => null
                };
                if (risposta == null)
                    return Results.NotFound();
                return Results.Content(risposta.ToJsonString(), "application/json", statusCode: risposta.ContainsKey("error") ? 400 : 200);
            });

            // files are kept in the tree too, under _storage/{escaped path}
            app.MapMethods("/storage/{**percorso}", new[] { "POST", "PUT" }, async (HttpContext context, string percorso) =>
            {
                var contenuto = new MemoryStream();
                await context.Request.Body.CopyToAsync(contenuto);
                albero.Scrivi("_storage/" + Uri.EscapeDataString(percorso), new JsonObject
                {
                    ["tipo"] = context.Request.ContentType ?? "application/octet-stream",
                    ["dati"] = Convert.ToBase64String(contenuto.ToArray())
                });
                return Results.Text(context.Request.Scheme + "://" + context.Request.Host + "/storage/" + percorso);
            });
            app.MapGet("/storage/{**percorso}", (string percorso) =>
            {
                var file = albero.Leggi("_storage/" + Uri.EscapeDataString(percorso));
                return file == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String((string)file["dati"]), (string)file["tipo"]);
            });

            // the billing stand-in: a payment is never made
            app.MapPost("/rest/postPagamentoBiglietto", () => Results.Json(new
            {
                code = "402",
                message = "Pagamento rifiutato: il servizio di pagamento non ha autorizzato l'addebito sulla carta."
            }));
            app.MapMethods("/rest/getData", new[] { "GET", "POST" }, () => Results.Json(new
            {
                code = "200",
                message = "ok",
                data = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            }));

            // the database: /{path}.json as in the Firebase REST API
            app.Map("/{**percorso}", async (HttpContext context, string percorso) =>
            {
                if (percorso == null || !percorso.EndsWith(".json"))
                    return Results.NotFound();
                percorso = percorso[..^".json".Length];
                JsonNode Parametro(string nome) => context.Request.Query.ContainsKey(nome) ? JsonNode.Parse(context.Request.Query[nome].ToString()) : null;
                try
                {
                    JsonNode corpo = context.Request.Method == "GET" || context.Request.Method == "DELETE" ? null : await JsonNode.ParseAsync(context.Request.Body);
                    switch (context.Request.Method)
                    {
                        case "GET":
                            corpo = albero.Leggi(percorso, (string)Parametro("orderBy"), Parametro("equalTo"));
                            break;
                        case "PUT":
                        case "DELETE":
                            albero.Scrivi(percorso, corpo);
                            break;
                        case "PATCH":
                            albero.Aggiorna(percorso, corpo.AsObject());
                            break;
                        case "POST":
                            corpo = new JsonObject { ["name"] = albero.Aggiungi(percorso, corpo) };
                            break;
                        default:
                            return Results.StatusCode(405);
                    }
                    return Results.Content(corpo?.ToJsonString() ?? "null", "application/json");
                }
                catch (Exception ex) when (ex is System.Text.Json.JsonException || ex is InvalidOperationException)
                {
                    return Results.Content(new JsonObject { ["error"] = ex.Message }.ToJsonString(), "application/json", statusCode: 400);
                }
            });
            return app;
        }
    }
}

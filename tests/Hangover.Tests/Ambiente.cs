// Test helpers: the stand-in server started once in process, and a new phone (device folder) per test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Host;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hangover.Tests
{
	static class Ambiente
	{
		static WebApplication server;

		public static async Task AvviaServer()
		{
			if (server != null)
				return;
			server = Backend.Server.Crea(new[] { "--urls", "http://127.0.0.1:0" }, Path.GetTempFileName());
			await server.StartAsync();
			PersistanceStorage.PersistanceStorage.URL = server.Urls.First() + "/";
		}

		// A new phone: empty device folder (not the first launch unless asked), position as given,
		// no Facebook session, and the login page's one-per-process auto login armed again, as in a new process.
		public static async Task<Telefono> Avvia(string posizione = "41.9,12.5", bool primoAvvio = false, string email = null, string password = null)
		{
			await AvviaServer();
			string cartella = Directory.CreateTempSubdirectory("hangover-test").FullName;
			Environment.SetEnvironmentVariable("HANGOVER_DEVICE", cartella);
			Environment.SetEnvironmentVariable("HANGOVER_POSITION", posizione);
			if (!primoAvvio)
				File.WriteAllText(Path.Combine(cartella, "versiontracking"), "1.0.0.0\n");
			if (email != null)
				Sistema.Memoria.Instance.setCredenziali(email, password);
			Facebook.Facebook.Instance.fb_token = null;
			typeof(Pagine.cp_LoginPage).GetField("prima", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
			var telefono = new Telefono();
			await telefono.Avvia();
			return telefono;
		}

		// The user as stored on the server, read through the app's data layer.
		public static async Task<Model.Utente> Leggi(Telefono telefono, string uid) =>
			(await telefono.SulTelefono(() => PersistanceStorage.PersistanceStorage.Instance.getUtentiFromIdAsync(new List<string> { uid }))).getUtenti()[0];

		// A copy of a seeded venue and of one of its events, moved to lat,lon where no other event is near.
		public static async Task CopiaEvento(HttpClient http, string daLocale, string daEvento, string locale, string evento, string nome, double lat, double lon, Action<JsonNode> cambia = null)
		{
			var nodoLocale = JsonNode.Parse(await http.GetStringAsync("Locale/" + daLocale + ".json"));
			nodoLocale["Latitudine"] = lat;
			nodoLocale["Longitudine"] = lon;
			await http.PutAsJsonAsync("Locale/" + locale + ".json", nodoLocale);
			var nodoEvento = JsonNode.Parse(await http.GetStringAsync("Evento/" + daEvento + ".json"));
			nodoEvento["NomeEvento"] = nome;
			nodoEvento["Locale"] = locale;
			nodoEvento["Lat"] = lat;
			nodoEvento["Long"] = lon;
			cambia?.Invoke(nodoEvento);
			await http.PutAsJsonAsync("Evento/" + evento + ".json", nodoEvento);
		}

		public static async Task<Telefono> Accedi(string email = "mario.rossi@example.com", string password = "hangover1", string posizione = "41.9,12.5")
		{
			var telefono = await Avvia(posizione);
			await telefono.Tocca("<Accedi>");
			await telefono.Tocca("Email", email);
			await telefono.Tocca("Password", password);
			await telefono.Tocca("<Login>");
			return telefono;
		}
	}
}

// Phone stand-in: THE START of the project. Runs the app on a text "phone": prints the screen,
// reads a command from standard input, runs it, waits for the app to settle, prints again.
using System;
using System.Threading.Tasks;

namespace Host
{
	public static class Program
	{
		public static async Task Main()
		{
			using (var telefono = new Telefono(Console.Out))
			{
				await telefono.Avvia();
				Console.Write(telefono.Schermo());
				Console.WriteLine("(? per l'aiuto)");
				string comando;
				while ((comando = Console.ReadLine()) != null && comando.Trim() != "q")
				{
					if (comando.Trim() == "?")
					{
						Console.WriteLine(Telefono.Aiuto);
						continue;
					}
					try
					{
						await telefono.Esegui(comando);
					}
					catch (Exception e) when (e is ArgumentException || e is FormatException)
					{
						Console.WriteLine("[?] " + e.Message);
					}
					catch (Exception e)
					{
						Console.WriteLine("[eccezione] " + e);
					}
					Console.Write(telefono.Schermo());
				}
			}
		}
	}
}

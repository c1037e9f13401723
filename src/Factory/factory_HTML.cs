/*
 * Turns a notification (Notizia) into an image URL and a small HTML page for labels that render
 * HTML. Both methods switch on the notification's Tipo string. creaTestoNotizia appends font runs
 * inside a fixed html/body wrapper: grey for connecting words, orange bold for names. Every model
 * value first goes through codifica, which HTML-encodes it. When a type needs a related utente,
 * evento or locale that is null, or when the type is unknown, the text falls back to a single grey
 * 'Notifica non riconosciuta.' line.
 */
using System;
using System.Net;
using Xamarin.Forms;
using Hangover.Sistema;

namespace Hangover.Factory
{
	/*
	 * Questo singleton è stato creato per generare codice HTML per le le label delle view, che permettono interpretazione HTML per le notizie
	 */
	public class factory_HTML
	{
		/// <summary>
		/// The colour values keep their double quotes so they can be joined straight after color=
		/// in a font tag. For example, GRIGIO_NOTIFICA yields color ="#C8C8C8".
		/// </summary>
		static String GRIGIO_NOTIFICA = "\"#C8C8C8\"";
		static String ARANCIO_HANGOVER = "\"#FF7F00\"";
		private static readonly factory_HTML instance = new factory_HTML();
		
		public static factory_HTML Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// HtmlEncode turns markup characters into entities, so a name containing &amp; or &lt;
		/// shows as literal text rather than as tags. A null value reaches HtmlEncode as a null
		/// string and adds nothing to the output.
		/// </summary>
		private static String codifica(object valore)
		{
			return WebUtility.HtmlEncode(valore?.ToString());
		}

		/// <summary>
		/// Types with no case here, such as EventoCancellato, keep the placeholder file name.
		/// NuovoEvento and QualificaPR take the locale image, and EventoModificato takes the event
		/// image.
		/// </summary>
		public String creaImmagineNotizia(Hangover.Model.Notizia input)
		{
			String url_immagine = "errorplaceholder.png";
			// As in creaTestoNotizia, a missing utente, locale or evento keeps the placeholder.
			switch (input.Tipo)
			{
				case "ContenutoPiaciuto":
					url_immagine = input.utente?.url_immagine ?? url_immagine;
					break;
				case "NuovoCommento":
					url_immagine = input.utente?.url_immagine ?? url_immagine;
					break;
				case "NuovoContenuto":
					url_immagine = input.utente?.url_immagine ?? url_immagine;
					break;
				case "NuovoEvento":
					url_immagine = input.locale?.url_immagine ?? url_immagine;
					break;
				case "EventoModificato":
					url_immagine = input.evento?.url_immagine ?? url_immagine;
					break;
				case "RichiestaAmicizia":
					url_immagine = input.utente?.url_immagine ?? url_immagine;
					break;
				case "RichiestaAccettata":
					url_immagine = input.utente?.url_immagine ?? url_immagine;
					break;
				case "QualificaPR":
					url_immagine = input.locale?.url_immagine ?? url_immagine;
					break;
				case "AmicoEvento":
					url_immagine = input.utente?.url_immagine ?? url_immagine;
					break;
			}
			return url_immagine;
		}

		public String creaTestoNotizia(Hangover.Model.Notizia input)
		{
			// The header is added before the switch and the closing tags after it. Every branch,
			// including the fallback branches that break early, therefore yields a complete
			// document.
			String output = "<html><body><left><meta charset = utf-8 />";
			switch (input.Tipo)
			{
				case "ContenutoPiaciuto":
					if (input.utente == null)
					{//Caso di notifica malevola.
						// ContenutoPiaciuto opens with 'a ' before the name, giving 'a <name> di
						// <city>' then a line break and 'piace il tuo contenuto.'
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + ">a </ font >";
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.utente.getNomeCompleto) + "</b></ font >";
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + "> di </ font >";
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.utente.Citta) + "</b><br></ font >";
					output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + "> piace il tuo contenuto.</ font >";
					break;
				case "NuovoCommento":
					if (input.utente == null)
					{//Caso di notifica malevola.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.utente.getNomeCompleto) + "</b><br></ font >";
					Hangover.Model.Utente utente = input.utente;
					// loggedID is the current user's ID. The null check below avoids calling
					// Equals on null when that ID is not set.
					String loggedID = App.getCorrente().ID;
					// The commenter is compared with whoever uploaded the commented content.
					if (utente.ID.Equals(input.IDCaricanteContenuto))
					{
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + "> ha commentato il suo contenuto.</ font >";
						break;
					}
					else if (loggedID != null && loggedID.Equals(input.IDCaricanteContenuto))
					{
						// This branch is reached only when the commenter is not the uploader. A
						// user who comments on their own upload is therefore shown as 'suo', even
						// when that user is the one logged in.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + "> ha commentato il tuo contenuto.</ font >";
						break;
					}
					else
					{
						// Every other case, including a null loggedID, is worded as a comment on
						// content the user follows.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + "> ha commentato un contenuto che segui.</ font >";
						break;
					}
				case "NuovoContenuto":
					// NuovoContenuto, like AmicoEvento, needs both utente and evento, because its
					// text names the user and the event.
					if (input.utente == null || input.evento == null)
					{//Caso di notifica malevola.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.utente.getNomeCompleto) + "</b><br></ font >";
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + "> ha caricato un nuovo contenuto presso:<br></ font >";
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.evento.NomeEvento) + "</b></ font >";
					break;
				case "NuovoEvento":
					if (input.evento == null)
					{//Caso di notifica malevola.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.evento.NomeLocale) + "</b><br></ font >";
					output += "<font face=Arial size=5 color=" + GRIGIO_NOTIFICA + "> ha appena creato l'evento:<br></ font >";
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.evento.NomeEvento) + "</b><br></ font >";
					break;
				case "EventoCancellato":
					// EventoCancellato needs no related object, only the stored name, so it has no
					// null guard. A null name is encoded to nothing and leaves only the trailing
					// text.
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.NomeEventoCancellato) + "<br></b></ font >";
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + ">è stato cancellato.</ font >";
					break;
				case "EventoModificato":
					if (input.evento == null)
					{//Caso di notifica malevola.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.evento.NomeEvento) + "<br></b></ font >";
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + "> è stato modificato.</ font >";
					break;
				case "RichiestaAmicizia":
					if (input.utente == null)
					{//Caso di notifica malevola.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.utente.getNomeCompleto) + "</b></ font >";
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + "> di </ font >";
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.utente.Citta) + "</b><br></ font >";
					output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + "> vuole fare amicizia.</ font >";
					break;
				case "RichiestaAccettata":
					if (input.utente == null)
					{//Caso di notifica malevola.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.utente.getNomeCompleto) + "<br></b></ font >";
					output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Ha accettato la tua richiesta.</ font >";
					break;
				case "QualificaPR":
					if (input.locale == null)
					{//Caso di notifica malevola.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					// Unlike the other types, this text opens without a name: the grey phrase
					// comes first, followed by the locale's name and city.
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + "> ora collabori con:<br></ font >";
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.locale.Nome) + "</b></ font >";
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + "> di </ font >";
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.locale.Città) + "</b></ font >";
					break;
				case "AmicoEvento":
					if (input.utente == null || input.evento == null)
					{//Caso di notifica malevola.
						output += "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
						break;
					}
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.utente.getNomeCompleto) + "<br></b></ font >";
					output += "<font face=Arial size=5 color =" + GRIGIO_NOTIFICA + "> parteciperà a:<br></ font >";
					output += "<font face=Arial size=5 color =" + ARANCIO_HANGOVER + "><b>" + codifica(input.evento.NomeEvento) + "<br></b></ font >";
					break;
				default:
					// An unknown Tipo lands here. A null Tipo string matches no case label in a C#
					// switch, so it also lands here.
					output+= "<font face=Arial size=5 color = " + GRIGIO_NOTIFICA + ">Notifica non riconosciuta.</ font >";
					break;
			}
			output += "</left></body></html>";
			return output;
		}
	}
}

/*
 * Builds the ordered list of rows for a settings screen from a user. generaImpostazioni adds the
 * account rows, then a password row only when no Facebook token is held, then the rows from
 * generaImpostazioniPrivacy, and finally a red Logout row. Each row carries a localized label in
 * Chiave, a fixed Id string and a value in Parametro. The two section header rows, Account and
 * Privacy, get a bold medium font and a thickness of 5 on every side.
 */
using System.Collections.Generic;
using Hangover.Sistema;

namespace Hangover.Factory
{
	/**
	 * Factory features per generare le impostazioni in coerenza per il progetto.
	 */
	public class factory_Impostazioni
	{
		private static readonly factory_Impostazioni instance = new factory_Impostazioni();

		public static factory_Impostazioni Instance
		{
			get { return instance; }
		}
		/// <summary>
		/// Id stays the same in every language, while Chiave comes from AppResources. The user
		/// passed in is read only by generaImpostazioniPrivacy; every row built here has an empty
		/// Parametro.
		/// </summary>
		public List<Hangover.Sistema.Sistema.RigaBold> generaImpostazioni(Model.Utente input)
		{
			List<Hangover.Sistema.Sistema.RigaBold> output = new List<Hangover.Sistema.Sistema.RigaBold>()
			{
				new Hangover.Sistema.Sistema.RigaBold()
				{
					Chiave = AppResources.lbl_account,
					Id = "Account",
					Parametro = "",
					ColoreTesto = Xamarin.Forms.Color.Orange,
					font= Xamarin.Forms.Font.SystemFontOfSize(Xamarin.Forms.NamedSize.Medium,Xamarin.Forms.FontAttributes.Bold),
					tickness= new Xamarin.Forms.Thickness(5,5,5,5)
				},
				new Hangover.Sistema.Sistema.RigaBold()
				{
					Chiave = AppResources.lbl_profile_img,
					Id = "Immagine Profilo",
					Parametro = "",
					ColoreTesto = Xamarin.Forms.Color.Orange
				},
				new Hangover.Sistema.Sistema.RigaBold()
				{
					Chiave = AppResources.lbl_name,
					Id = "Nome",
					Parametro = "",
					ColoreTesto = Xamarin.Forms.Color.Orange
				},
				new Hangover.Sistema.Sistema.RigaBold()
				{
					Chiave = AppResources.lbl_country,
					Id = "Città",
					Parametro = "",
					ColoreTesto = Xamarin.Forms.Color.Orange
				},
				new Hangover.Sistema.Sistema.RigaBold()
				{
					Chiave = AppResources.lbl_cellphone,
					Id = "Cellulare",
					Parametro = "",
					ColoreTesto = Xamarin.Forms.Color.Orange
				}
			};
			// The check reads the shared Facebook instance rather than input, so whether the row
			// appears depends on the token held at the moment of the call.
			if (Facebook.Facebook.Instance.fb_token == null)
			{//Per gli utenti facebook la password non deve trasparire nell'impostazioni, perchè può crare dei malfunzionamenti.
				output.Add(new Hangover.Sistema.Sistema.RigaBold()
				{
					Chiave = AppResources.lbl_password,
					Id = "Password",
					Parametro = "",
					ColoreTesto = Xamarin.Forms.Color.Orange
				});
			}

			// Adding this after the optional password row and before Logout places the privacy
			// section between the account rows and the logout row.
			output.AddRange(generaImpostazioniPrivacy(input));

			output.Add(new Hangover.Sistema.Sistema.RigaBold()
			{
				Chiave = AppResources.lbl_logout,
				Id = "Logout",
				Parametro = "",
				ColoreTesto = Xamarin.Forms.Color.Red,
				font = Xamarin.Forms.Font.SystemFontOfSize(Xamarin.Forms.NamedSize.Medium,Xamarin.Forms.FontAttributes.Bold)
			});
			return output;
		}

		/// <summary>
		/// Returns a header row followed by four rows. Only the Parametro of the Modalità Privacy
		/// row varies: it shows the yes label when input.Privacy is true and the no label
		/// otherwise. Because input.Privacy is read directly, input must not be null.
		/// </summary>
		public List<Hangover.Sistema.Sistema.RigaBold> generaImpostazioniPrivacy(Model.Utente input)
		{

			List<Hangover.Sistema.Sistema.RigaBold> output = new List<Sistema.Sistema.RigaBold>();

			output.Add(new Hangover.Sistema.Sistema.RigaBold()
			{
				Chiave = AppResources.lbl_privacy,
				Id = "Privacy",
				Parametro = "",
				ColoreTesto = Xamarin.Forms.Color.Orange,
				font = Xamarin.Forms.Font.SystemFontOfSize(Xamarin.Forms.NamedSize.Medium,Xamarin.Forms.FontAttributes.Bold),
				tickness = new Xamarin.Forms.Thickness(5, 5, 5, 5)
			});

			if (input.Privacy)
			{
				output.Add(new Hangover.Sistema.Sistema.RigaBold()
				{
					Chiave = AppResources.lbl_privacy_mode,
					Id = "Modalità Privacy",
					Parametro = AppResources.lbl_yes,
					ColoreTesto = Xamarin.Forms.Color.Orange
				});
			}
			else
			{
				output.Add(new Hangover.Sistema.Sistema.RigaBold()
				{
					Chiave = AppResources.lbl_privacy_mode,
					Id = "Modalità Privacy",
					Parametro = AppResources.lbl_no,
					ColoreTesto = Xamarin.Forms.Color.Orange
				});
			}
			output.Add(new Hangover.Sistema.Sistema.RigaBold()
			{
				Chiave = AppResources.lbl_terms_and_conditions,
				Id = "Termini e Condizioni",
				Parametro = "",
				ColoreTesto = Xamarin.Forms.Color.Orange
			});
			output.Add(new Hangover.Sistema.Sistema.RigaBold()
			{
				Chiave = AppResources.lbl_legal_notes,
				Id = "Note Legali",
				Parametro ="",
				ColoreTesto = Xamarin.Forms.Color.Orange
			});
			output.Add(new Hangover.Sistema.Sistema.RigaBold()
			{
				Chiave = AppResources.lbl_report,
				Id = "Invia Segnalazione",
				Parametro = "",
				ColoreTesto = Xamarin.Forms.Color.Orange
			});
			return output;
		}
	}
}

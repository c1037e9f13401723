using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using System.Collections;
using Hangover.Model;

namespace Hangover.Factory
{
	/*
	 * Questo singleton è stato creato per generare carosel e stack di carosel in maniera coerente.
	 */
	public class factory_carousel
    {
		private static readonly factory_carousel instance = new factory_carousel();

		// altezza carousel full size eventi
		public static int ALTEZZACAROUSELEVENTI
		{
			get
			{
				// Android always returns 270; other platforms return 270 only when the screen
				// height is above 800, otherwise 240.
				if (App.isAndroidPlatform()) // in android deve essere sempre 270
				{
					return 270;
				}
				else
				{
					//Nei dispositivi ad alta risoluzione il font viene molto grande.
					//270 cresce troppo, 240 mostra il contenuto a metà.
					if(App.getAltezzaSchermo() > 800)
					{
						return 270;
					}
					else
					{
						return 240;
					}
				}
			}
		}

		public static factory_carousel Instance
		{
			get { return instance; }
		}

		public factory_carousel()
		{

		}

		/// <summary>
		/// Builds a horizontal carousel whose item template depends on the element type: Utente,
		/// Evento or Locale.
		/// </summary>
		public CarouselView generaCarouselView<T>(System.Collections.Generic.ICollection<T> input)
		{
			CarouselView cv = new CarouselView
			{
				BackgroundColor = Color.White,
				IsSwipeEnabled = true,
				ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal),
			};

			// The type is read from the runtime collection's generic argument, so input must be a
			// generic collection such as List<T>.
			switch (input.GetType().GenericTypeArguments[0].Name)
			{
				case "Utente":
					// The "as" cast takes any collection of this element type, not only a List.
					ICollection<Utente> utenti = input as ICollection<Utente>;
					cv.ItemTemplate = new DataTemplate(typeof(Celle.view_utente_orizzontale));
					cv.ItemsSource = utenti;
					cv.CurrentItem = utenti.FirstOrDefault();
					break;
				case "Evento":
					ICollection<Evento> eventi = input as ICollection<Evento>;
					cv.ItemTemplate = new DataTemplate(typeof(Celle.view_evento_new));
					// Only event carousels get an explicit height.
					cv.HeightRequest = ALTEZZACAROUSELEVENTI;
					cv.ItemsSource = eventi;
					cv.CurrentItem = eventi.FirstOrDefault();
					break;
				case "Locale":
					ICollection<Locale> locali = input as ICollection<Locale>;
					// Locale gets no ItemTemplate, so items are rendered with the carousel's
					// default display.
					cv.ItemsSource = locali;
					cv.CurrentItem = locali.FirstOrDefault();
					break;
				default:
					// Any other element type throws NotSupportedException.
					throw new NotSupportedException();
			}
			// Replaces the source set in each case with the original collection, which is the same
			// instance when the cast succeeded.
			cv.ItemsSource = input;
			return cv;
		}

		/// <summary>
		/// Section title: bold orange text in the app font, right-aligned on a white strip that
		/// tests can find through automationID.
		/// </summary>
		public StackLayout generaStackLabel(string Titolo, string automationID)
		{
			StackLayout StackTitle = new StackLayout()
			{
				BackgroundColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand,
				AutomationId = automationID
			};
			StackTitle.Children.Add(new Label()
			{
				Text = Titolo,
				HorizontalTextAlignment = TextAlignment.End,
				Margin = new Thickness(0, 10, 10, 10),
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.FromHex("#FF7F00"),
				Font = Font.OfSize(factory_Font.Instance.getFont("QueenOfHeaven"), 20)
			});
			return StackTitle;
		}
	}
}

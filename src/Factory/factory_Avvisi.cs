/*
 * Builds banner views that show a short bold message. One method wraps the label in a shadowed
 * Frame with square corners, and the caller picks the background and text colours. The other
 * returns a StackLayout of fixed height with a fixed orange text colour, and the caller picks only
 * the background. Each call returns new views, so the shared instance holds no state.
 */
using Xamarin.Forms;

namespace Hangover.Factory
{
	/*
	 * Questo singleton è stato creato per generare avvisi che siano coerenti in tutto il progetto.
	 * Gli avvisi hanno due modalità di creazione. Dropshadow e senza dropshadow.
	 */
	public class factory_Avvisi
	{

		private static readonly factory_Avvisi instance = new factory_Avvisi();

		public static factory_Avvisi Instance
		{
			get { return instance; }
		}
		/// <summary>
		/// The Frame has zero padding and margin, so the inner stack's 5-unit padding is the only
		/// gap between the frame edge and the text. The stack is transparent so the frame's
		/// background colour shows through.
		/// </summary>
		public Frame generaAvvisoOmbra(string avviso,Color sfondo,Color textColor)
		{
			Frame Avviso = new Frame { HasShadow = true, CornerRadius = 0 };
			Avviso.Padding = new Thickness(0);
			Avviso.Margin = new Thickness(0);
			Avviso.BackgroundColor = sfondo;
			Avviso.HorizontalOptions = LayoutOptions.FillAndExpand;
			Avviso.VerticalOptions = LayoutOptions.Fill;
			StackLayout Avviso_Studi_Universitari = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(5, 5, 5, 5),
				BackgroundColor = Color.Transparent
			};
			Avviso_Studi_Universitari.Children.Add(new Label
			{
				Text = avviso,
				TextColor = textColor,
				FontAttributes = FontAttributes.Bold
			});

			Avviso.Content = Avviso_Studi_Universitari;

			return Avviso;

		}

		public StackLayout generaAvviso(string avviso, Color sfondo)
		{
			StackLayout Avviso_evento = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				Padding = new Thickness(5, 5, 5, 5),
			};
			Avviso_evento.Children.Add(new Label
			{
				Text = avviso,
				TextColor = Color.FromHex("#FF7F00"),
				FontAttributes = FontAttributes.Bold
			});
			Avviso_evento.BackgroundColor = sfondo;
			// A HeightRequest of 50 asks for the same height whatever the text length. The Frame
			// variant has no height request and sizes to its label.
			Avviso_evento.HeightRequest = 50;
			return Avviso_evento;
		}
	}
}

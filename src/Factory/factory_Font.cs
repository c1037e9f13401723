using System;
using Xamarin.Forms;

namespace Hangover.Factory
{
	/*
	 * Questo singleton è stato creato per generare i font coerentemente al sistema utilizzando quelli presenti nella directory Font.
	 * Il font di riferimento nel sistema è QueenOfHeaven
	 */
	public class factory_Font
    {

		private static readonly factory_Font instance = new factory_Font();

		public static factory_Font Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Maps a logical font name to the platform-specific font reference; iOS uses the
		/// registered font name, other platforms use file#family.
		/// </summary>
		public String getFont(String fontName)
		{
			switch ( fontName)
			{
				case "QueenOfHeaven":
					if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
					{
						return "QueenOfHeavenRegular";
					}
					else
					{
						return "Queen_of_Heaven.ttf#Queen_of_Heaven";
					}
				default:
					// An unknown name gives an empty string, which the caller passes straight into
					// Font.OfSize.
					return "";
			}
		}
	}
}

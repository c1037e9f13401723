/*
 * Rebuilds the section on each call to aggiornaCarousel by clearing the page stack, then either
 * showing the empty notice or adding a carousel from factory_carousel with a title stack from
 * generaStackLabel beneath it. The page height is then set to the factory's fixed carousel height
 * plus the title stack's height.
 */
using System.Collections.Generic;


using Xamarin.Forms;
using Hangover.Factory;
using FFImageLoading.Forms;

namespace Hangover.View
{
    public partial class view_LoadingCarousel_Subtitle : view_LoadingCarousel
    {
        public view_LoadingCarousel_Subtitle()
        {
            InitializeComponent();
        }


        /// <summary>
        /// input must not be null, because its Count is read right after clearing. An empty
        /// collection returns early with no carousel and no title.
        /// </summary>
        public void aggiornaCarousel<T>(ICollection<T> input,string Title)
        {
            svuotaSchermata();

            if (input.Count == 0)
            {
                mostraAvvisoCarouselVuota();
                return;
            }

            StackLayout stack_titolo = generaStackLabel(Title);
            // The carousel is stored in the carousel field and added before the title, so the
            // title sits beneath it.
            this.stackPagina.Children.Add(carousel = factory_carousel.Instance.generaCarouselView<T>(input));
            this.stackPagina.Children.Add(stack_titolo);
            // The title stack has no height until it is laid out, so the height is set again then.
            stack_titolo.SizeChanged += (sender, e) => this.stackPagina.HeightRequest = factory_carousel.ALTEZZACAROUSELEVENTI + stack_titolo.Height;
            this.stackPagina.HeightRequest = factory_carousel.ALTEZZACAROUSELEVENTI + stack_titolo.Height;

        }

        private StackLayout generaStackLabel(string Titolo)
        {

            StackLayout stack_titolo = new StackLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            Label lbl_titolo = new Label()
            {
                Text = Titolo,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 5, 10, 10),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#FF7F00"),
                Font = Font.OfSize(factory_Font.Instance.getFont("QueenOfHeaven"), 20)
            };


            stack_titolo.Children.Add(lbl_titolo);
            return stack_titolo;
        }
    }
}

/*
 * Adds two bindable colours to a Slider; whenever MinColor or MaxColor changes, by setter, style
 * or binding, its property-changed callback copies the new value into the Slider's
 * MinimumTrackColor or MaximumTrackColor.
 */
using Xamarin.Forms;

namespace Hangover.View
{
    /// <summary>
    /// Slider whose track is coloured MinColor left of the thumb and MaxColor right of it.
    /// </summary>
    public class view_customSlider : Slider
    {
        /// <summary>
        /// The callback runs only when the value actually changes, so while MinColor stays at
        /// Color.Default the track keeps whatever MinimumTrackColor the Slider already has.
        /// </summary>
        public static readonly BindableProperty MinColorProperty = BindableProperty.Create(nameof(MinColor), typeof(Color), typeof(view_customSlider), Color.Default,
            propertyChanged: (bindable, vecchio, nuovo) => ((view_customSlider)bindable).MinimumTrackColor = (Color)nuovo);

        public static readonly BindableProperty MaxColorProperty = BindableProperty.Create(nameof(MaxColor), typeof(Color), typeof(view_customSlider), Color.Default,
            propertyChanged: (bindable, vecchio, nuovo) => ((view_customSlider)bindable).MaximumTrackColor = (Color)nuovo);

        public Color MinColor
        {
            get { return (Color)GetValue(MinColorProperty); }
            set { SetValue(MinColorProperty, value); }
        }

        public Color MaxColor
        {
            get { return (Color)GetValue(MaxColorProperty); }
            set { SetValue(MaxColorProperty, value); }
        }
    }
}

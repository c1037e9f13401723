/*
 * Black placeholder view for an ad banner; the code here draws nothing and only stores the
 * requested banner size.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    public class view_pubblicitaria : Xamarin.Forms.View
    {   
        public enum Sizes
        {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait
        }

        /// <summary>
        /// If never set, this is Standardbanner, the enum's zero value.
        /// </summary>
        public Sizes Size { get; set; }

        public view_pubblicitaria()
        {
            BackgroundColor = Color.Black;
        }
    }
}

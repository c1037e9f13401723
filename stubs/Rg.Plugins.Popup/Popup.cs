// Stand-in for Rg.Plugins.Popup: PopupPage, the animations the XAML declares (no visual effect),
// and a popup stack (PopupNavigation.Instance) that the INavigation extensions push onto and pop.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations.Base;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// Only these two properties of the library's PopupPage exist here, and nothing reacts to a tap
    /// on the background.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public BaseAnimation Animation { get; set; }

        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Top
    }
}

namespace Rg.Plugins.Popup.Converters.TypeConverters
{
    // XAML names easings by their Easing field (SinIn, SinOut, ...).
    public class EasingTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return typeof(Easing).GetField(value).GetValue(null);
        }
    }
}

namespace Rg.Plugins.Popup.Animations.Base
{
    public abstract class BaseAnimation
    {
        public uint DurationIn { get; set; }

        public uint DurationOut { get; set; }

        [TypeConverter(typeof(Converters.TypeConverters.EasingTypeConverter))]
        public Easing EasingIn { get; set; }

        [TypeConverter(typeof(Converters.TypeConverters.EasingTypeConverter))]
        public Easing EasingOut { get; set; }

        public bool HasBackgroundAnimation { get; set; }

        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation : BaseAnimation
    {
        public double ScaleIn { get; set; }

        public double ScaleOut { get; set; }
    }

    public class MoveAnimation : BaseAnimation
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }

    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> pila = new List<PopupPage>();

        // Bottom first: the last item is the popup on top.
        public IReadOnlyList<PopupPage> PopupStack => pila;

        /// <summary>
        /// The animate argument and the page's Animation are ignored. The page is added and
        /// Appearing is raised before the task completes, whereas Rg.Plugins.Popup first plays the
        /// animation when animate is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            pila.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            Rimuovi(pila[pila.Count - 1]);
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            while (pila.Count > 0)
                Rimuovi(pila[pila.Count - 1]);
            return Task.CompletedTask;
        }

        void Rimuovi(PopupPage page)
        {
            pila.Remove(page);
            page.SendDisappearing();
            page.Parent = null;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    // As on the phone, the popups are one stack for the whole app, whichever INavigation is used.
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true) => PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) => PopupNavigation.Instance.PopAsync(animate);

        public static Task PopAllPopupAsync(this INavigation navigation, bool animate = true) => PopupNavigation.Instance.PopAllAsync(animate);
    }
}

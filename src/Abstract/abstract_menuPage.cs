using Xamarin.Forms;

namespace Hangover.Abstract
{
    /// <summary>
    /// Root page of a menu tab; the menu calls onPageAppearing when the tab is selected.
    /// </summary>
    public abstract class abstract_menuPage : ContentPage
    {
        public virtual void onPageAppearing()
        {
        }
    }
}

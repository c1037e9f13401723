/*
 * Adds a bindable boolean IsHidden to a TabbedPage, false by default and one-way by default,
 * stored through the bindable property system so bindings can set it.
 */
using Xamarin.Forms;

namespace Hangover.Pagine
{
        public class cp_TPNascondibile : TabbedPage
        {
            public static readonly BindableProperty IsHiddenProperty =
            BindableProperty.Create("IsHidden", typeof(bool),
            typeof(cp_TPNascondibile), false, BindingMode.OneWay);
            public bool IsHidden
            {
                get { return (bool)GetValue(IsHiddenProperty); }
                set { SetValue(IsHiddenProperty, value); }
            }
        }
}

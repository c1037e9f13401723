/*
 * Wraps a XAML-defined day filter, exposing its switch and date picker as public fields; a toggle
 * handler shows or hides the picker and recolors the day label.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Hangover.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class view_filter_giorno : ContentView
    {
        public Switch toggle;
        public DatePicker picker;

        public view_filter_giorno()
        {
            InitializeComponent();
            // The fields can only be filled after InitializeComponent has created the named
            // controls.
            toggle = toggleData; 
            picker = picker_data;
        }

        void gestisciSwitch(Object sender, ToggledEventArgs e)
        {
            // The cast throws if the sender is not a Switch.
            Switch interruttore = (Switch)sender;
            if (interruttore.IsToggled)
            {
                picker_data.IsVisible = true;
                lbl_day.TextColor = Color.FromHex("#FF7F00");
            }
            else
            {
                // Turning the switch off hides the picker but leaves its selected date unchanged.
                picker_data.IsVisible = false;
                lbl_day.TextColor = Color.Gray;
            }
        }
    }
}

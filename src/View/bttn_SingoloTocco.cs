using System;
using Xamarin.Forms;

namespace Hangover.View
{
    /// <summary>
    /// Button that runs its action once, shortly after the tap, ignoring repeated taps in between.
    /// </summary>
    public class bttn_SingoloTocco : Button
    {
        public EventHandler ToDo;

        public bool bClicked { get; set; }

        public bttn_SingoloTocco()
        {
            Clicked += (sender, args) =>
            {
                var me = (bttn_SingoloTocco)sender;
                // Without a handler, the tap starts no timer and leaves bClicked unchanged.
                if (me.ToDo == null)
                    return;

                if (!me.bClicked)
                {
                    me.bClicked = true;
                    Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
                    {
                        me.bClicked = false;
                        me.ToDo.Invoke(sender, args);
                        // Returning false stops the timer after its first tick.
                        return false;
                    });
                }
            };
        }
    }
}

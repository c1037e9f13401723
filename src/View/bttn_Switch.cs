/*
 * A Button with an isON flag; setOn and setOff set the flag and swap the text and background
 * colours.
 */
using Xamarin.Forms;

namespace Hangover.View
{
    public class bttn_Switch : Button
    {
        public bool isON { get; set; }

        public void setOn()
        {
            isON = true;
            // The swap never checks isON, so calling the same setter twice restores the original
            // colours.
            Color previousText = TextColor;
            TextColor = BackgroundColor;
            BackgroundColor = previousText;
        }

        public void setOff()
        {
            isON = false;
            Color previousText = TextColor;
            TextColor = BackgroundColor;
            BackgroundColor = previousText;
        }

        public bttn_Switch()
        {
        }
    }
}

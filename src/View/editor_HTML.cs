/*
 * An Editor subclass with no members besides an empty constructor.
 */
using Xamarin.Forms;

namespace Hangover.View
{
    public class editor_HTML : Editor
    {
        public editor_HTML()
        {
        }
    }
}

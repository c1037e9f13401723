/*
 * ListView subclass whose empty constructor adds nothing to the base list.
 */
using Xamarin.Forms;

namespace Hangover.View
{
    public class view_Lista : ListView
    {
        public view_Lista()
        {
          
        }

    }
}

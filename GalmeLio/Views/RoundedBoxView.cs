/*
 * BoxView subclass adding no members beyond an empty constructor.
 */
using Xamarin.Forms;

namespace GalmeLio.Views
{
    public class RoundedBoxView : BoxView
    {
        public RoundedBoxView()
        {

        }
    }
}

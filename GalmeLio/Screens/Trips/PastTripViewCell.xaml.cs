/*
 * Code-behind for the past-trip list cell; its base type and layout come from compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.Trips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PastTripViewCell
    {
        public PastTripViewCell()
        {
            InitializeComponent();
        }
    }
}

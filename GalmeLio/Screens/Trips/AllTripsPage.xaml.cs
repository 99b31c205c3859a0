/*
 * Trip list screen on the shared base page. MvvmCross presents it inside a navigation page and
 * keeps it out of the back history.
 */
using GalmeLio.ViewModels.Trips;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.Trips
{
    [MvxContentPagePresentation(WrapInNavigationPage = true, NoHistory = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllTripsPage : BaseContentPage<AllTripsViewModel>
    {
        public AllTripsPage()
        {
            InitializeComponent();
        }
    }
}

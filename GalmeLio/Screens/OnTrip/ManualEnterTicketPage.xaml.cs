/*
 * Code-behind that only loads its XAML; the page is presented without animation and bound to
 * ManualEnterTicketViewModel.
 */
using GalmeLio.ViewModels.Boarding;
using GalmeLio.ViewModels.OnTrip;
using MvvmCross.Forms.Presenters.Attributes;

namespace GalmeLio.Screens.OnTrip
{
    [MvxContentPagePresentation(Animated = false)]
    public partial class ManualEnterTicketPage : BaseContentPage<ManualEnterTicketViewModel>
    {
        public ManualEnterTicketPage()
        {
            InitializeComponent();
        }
    }
}

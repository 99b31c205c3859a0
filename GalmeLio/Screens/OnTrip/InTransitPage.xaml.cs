/*
 * Code-behind that only loads its XAML; the page is kept out of navigation history.
 */
using GalmeLio.ViewModels.OnTrip;
using MvvmCross.Forms.Presenters.Attributes;

namespace GalmeLio.Screens.OnTrip
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class InTransitPage : BaseContentPage<InTransitViewModel>
    {
        public InTransitPage()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind that only loads its XAML; the page is shown without animation and kept out of
 * navigation history.
 */
using GalmeLio.ViewModels.Login;
using MvvmCross.Forms.Presenters.Attributes;

namespace GalmeLio.Screens.Login
{
    [MvxContentPagePresentation(Animated = false, NoHistory = true)]
    public partial class ManualCheckinPage : BaseContentPage<ManualCheckinViewModel>
    {
        public ManualCheckinPage()
        {
            InitializeComponent();
        }
    }
}

/*
 * Shift-end screen on the shared base page. The MvvmCross presentation attribute keeps it out of
 * navigation history, so back navigation skips it.
 */
using GalmeLio.ViewModels.ShiftEnd;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.ShiftEnd
{
    [MvxContentPagePresentation(NoHistory = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShiftEndPage : BaseContentPage<ShiftEndViewModel>
    {
        public ShiftEndPage()
        {
            InitializeComponent();
        }
    }
}

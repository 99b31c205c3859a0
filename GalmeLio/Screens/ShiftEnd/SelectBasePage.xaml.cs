/*
 * Code-behind for the base-selection screen; it only loads its compiled XAML onto the shared base
 * page.
 */
using GalmeLio.ViewModels.ShiftEnd;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.ShiftEnd
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectBasePage : BaseContentPage<SelectBaseViewModel>
    {
        public SelectBasePage()
        {
            InitializeComponent();
        }
    }
}

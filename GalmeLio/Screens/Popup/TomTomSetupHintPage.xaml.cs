/*
 * A page that MvvmCross presents as a modal popup, with content built from compiled XAML.
 */
using GalmeLio.ViewModels.Popup;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.Popup
{
    [MvxModalPresentation]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TomTomSetupHintPage : BaseContentPage<TomTomSetupHintViewModel>
    {
        public TomTomSetupHintPage()
        {
            // Loads the compiled XAML layout, so the page's named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}

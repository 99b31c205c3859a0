/*
 * A modal page bound to SyncTripViewModel, built from compiled XAML, whose content may extend
 * beyond the iOS safe area.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using MvvmCross.Forms.Presenters.Attributes;
using GalmeLio.ViewModels.Popup;

namespace GalmeLio.Screens.Popup
{
    [MvxModalPresentationAttribute()]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncTripScreen : BaseContentPage<SyncTripViewModel>
    {
        public SyncTripScreen()
        {
            InitializeComponent();
            // With the safe area off, iOS lets content draw under the status bar and screen edges.
            On<iOS>().SetUseSafeArea(false);
        }
    }
}

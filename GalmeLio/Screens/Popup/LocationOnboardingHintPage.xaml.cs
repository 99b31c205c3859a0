/*
 * XAML code-behind for a page that MvvmCross presents modally, typed to
 * LocationOnboardingPopupViewModel through its base page, whose only own work is loading its
 * markup.
 */
using GalmeLio.Core.Extensions;
using GalmeLio.Screens;
using GalmeLio.ViewModels.Popup;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.Popup
{
    [MvxModalPresentation]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationOnboardingHintPage : BaseContentPage<LocationOnboardingPopupViewModel>
    {
        public LocationOnboardingHintPage()
        {
            // Builds the controls declared in the page's compiled XAML.
            this.InitializeComponent();
        }
    }
}

/*
 * Full-screen popup page built from compiled XAML. Its binding context is the view model passed to
 * the constructor, and ViewModel reads it back by cast, which yields null if the context is later
 * replaced with another type.
 */
using GalmeLio.ViewModels.Popup;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullScreenPopup : PopupPage
    {
        public FullScreenPopupViewModel ViewModel => BindingContext as FullScreenPopupViewModel;

        public FullScreenPopup(FullScreenPopupViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}

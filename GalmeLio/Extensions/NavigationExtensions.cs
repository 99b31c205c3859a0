/*
 * Adds navigation helpers on top of the MvvmCross navigation service that act directly on the
 * Xamarin.Forms navigation stack of Application.Current.MainPage. PopToRootAsync returns to the
 * root page and, if its binding context implements IBackNavigationListener, hands it the caller's
 * type and data. ReplaceAsync opens a new view model and then removes the page that was showing,
 * so back navigation skips it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio.Extensions
{
    public static class NavigationExtensions
    {
        public static async Task PopToRootAsync(this IMvxNavigationService navigationService, Type fromViewModelType, object data = null)
        {
            await Application.Current.MainPage.Navigation.PopToRootAsync();
            // When MainPage is not a NavigationPage, MainPage itself is treated as the root.
            var page = (Application.Current.MainPage as NavigationPage)?.RootPage ?? Application.Current.MainPage;
            if (page.BindingContext is IBackNavigationListener handler)
                handler.BackNavigationHandler(fromViewModelType, data);
        }

        public static async Task ReplaceAsync<T>(this IMvxNavigationService navigationService, object data = null) where T : IMvxViewModel
        {
            // The top page is captured before navigating, because after Navigate it is no longer
            // last; Last() throws if the stack is empty.
            var currentPage = Application.Current.MainPage.Navigation.NavigationStack.Last();
            await navigationService.Navigate<T>();
            Application.Current.MainPage.Navigation.RemovePage(currentPage);
        }

        public static async Task ReplaceAsync<T, DT>(this IMvxNavigationService navigationService, DT data) where T : IMvxViewModel where DT : new()
        {
            var currentPage = Application.Current.MainPage.Navigation.NavigationStack.Last();
            await navigationService.Navigate(typeof(T), data);
            Application.Current.MainPage.Navigation.RemovePage(currentPage);
        }
    }
}

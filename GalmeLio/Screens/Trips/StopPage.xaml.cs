/*
 * Stop screen on the shared base page, with no navigation history kept. Tapping a booking row runs
 * the view model's booking-info command, and the scan button's image sits left of its text.
 */
using System;
using System.Linq;
using System.Reflection;
using GalmeLio.ViewModels.Trips;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.Trips
{
    [MvxContentPagePresentation(NoHistory = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StopPage : BaseContentPage<StopViewModel>
    {
        public StopPage()
        {
            InitializeComponent();
            // The tapped item is cast to Booking and awaited through the command; ViewModel is the
            // typed view model MvvmCross assigns to the page.
            BookingList.ItemTapped += async (s, args) => await ViewModel.OpenBookingInfoCommand.ExecuteAsync((Core.Models.Trips.Booking)args.Item);  
            // The image sits to the left of the text, with a 10-unit gap on iOS and none on other
            // platforms.
            scanButton.ContentLayout = new Xamarin.Forms.Button.ButtonContentLayout(Xamarin.Forms.Button.ButtonContentLayout.ImagePosition.Left, Device.RuntimePlatform == "iOS" ? 10 : 0);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.RuntimePlatform == "Android")
            {
                // On Android, the list's non-public TemplatedItems collection is found by
                // reflection, and each realized cell is told to re-measure so rows of varying
                // height size correctly. If the property is not found, nothing is done.
                var templatedItemsProperty = BookingList.GetType().GetRuntimeProperties().FirstOrDefault(info => info.Name == "TemplatedItems");
                if (templatedItemsProperty != null)
                {
                    var templatedItemsList = templatedItemsProperty.GetValue(BookingList);
                    foreach (ViewCell item in (templatedItemsList as ITemplatedItemsList<Cell>))
                    {
                        item.ForceUpdateSize();
                    }
                }
            }
        }
    }
}

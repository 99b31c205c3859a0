/*
 * Resolves a sync failure by asking the server for the vehicle's state. With a driver still
 * assigned, it checks the stored transit's trip. If that trip has ended for a reason other than a
 * skipped route, it closes the top modal, clears the stored transit, and shows a dialog that leads
 * back to AllTrips. When the vehicle is not assigned to a driver, or the request fails for any
 * reason other than no connection, an authorized driver is logged out and sent to a full-screen
 * dialog that leads to the login screen.
 */
using System.Linq;
using System.Threading.Tasks;
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.Trips.Abstraction;
using GalmeLio.Core.Network.User.Abstraction;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Handlers;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.Core.Settings.Base.Abstraction;
using GalmeLio.ViewModels.Login;
using GalmeLio.ViewModels.Trips;
using MvvmCross;
using MvvmCross.Navigation;
using Xamarin.Forms;

namespace GalmeLio
{
    public class SyncErrorHandler : ISyncErrorHandler
    {
        private readonly IMvxNavigationService navigationService;
        private readonly IOnTripNetworkService onTripNetworkService;
        private readonly IUserNetworkService userNetworkService;
        private readonly IStorage<TransitInfo> transitInfoStorage;
        private readonly IDialogService dialogService;

        public SyncErrorHandler(IOnTripNetworkService onTripNetworkService, IUserNetworkService userNetworkService, IStorage<TransitInfo> transitInfoStorage, IDialogService dialogService, IMvxNavigationService navigationService)
        {
            this.onTripNetworkService = onTripNetworkService;
            this.userNetworkService = userNetworkService;
            this.transitInfoStorage = transitInfoStorage;
            this.dialogService = dialogService;
            this.navigationService = navigationService;
        }
        /// <summary>
        /// Returns false when nothing could be decided (offline, no stored transit, trip status
        /// unavailable or still in process) and true once the error has been handled or needs
        /// nothing more.
        /// </summary>
        public async Task<bool> HandleErrorAsync()
        {
            var result = await userNetworkService.GetVehicleInfo();
            if (result.Status == NetworkReponseStatus.NoConnection)
                return false;
            // Every other outcome goes to the logout branch: a successful response with another
            // vehicle status, and any failed response except NoConnection.
            if (result.Status == NetworkReponseStatus.Success && result.Data?.Status == VehicleStatus.DriverAssigned)
            {
                // Only the first stored transit is checked.
                var transitInfo = (await transitInfoStorage.GetAllAsync()).FirstOrDefault();
                if (transitInfo == null)
                    return false;
                var tripStatusResult = await onTripNetworkService.GetTripStatusAsync(transitInfo.TripId.ToString());
                // A successful call with null Data passes this test; its null status is also not
                // RouteSkipped, so it is treated as a cancelled trip.
                if (!tripStatusResult.IsSuccessful || tripStatusResult.Data?.Status == TripCompletionStatus.InProcess)
                    return false;
                // RouteSkipped falls through to return true with no UI or storage change.
                if (tripStatusResult.Data?.Status != TripCompletionStatus.RouteSkipped)
                {
                    // Pops only the topmost modal page, if any.
                    if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Any())
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopModalAsync();
                    await transitInfoStorage.ResetStorageAsync(); // the trip is over: a next AllTrips must not resume it
                    await dialogService.ShowDialogAsync(string.Empty, Localization.TripCanceledByOperator, null,
                            () => navigationService.Navigate<AllTripsViewModel>());
                }
            }
            else
            {
                // An already logged-out driver is taken as handled, so the logout dialog is not
                // shown again.
                if (!Mvx.IoCProvider.Resolve<IAuthService>().IsAuthorized())
                    return true;
                await Mvx.IoCProvider.Resolve<IAuthService>().LogOutAsync();

                // A successful response here means the vehicle has another status, so the
                // unassigned text is shown; a failed request shows the trip-cancelled text.
                var data = new FullScreenDialogData("Problem_cancel",
                    result.Status == NetworkReponseStatus.Success ? Localization.VehicleUnassignedByOperatorLogout : Localization.TripCanceledByOperatorLogout,
                    Localization.LogOut.ToUpper(),
                    async () =>
                    {
                        await dialogService.PopFullScreenDialog("Problem_cancel");
                        await navigationService.Navigate<DriverLoginViewModel>();
                    });
                await dialogService.ShowFullScreenDialog(data, true);
            }

            return true;
        }


    }
}

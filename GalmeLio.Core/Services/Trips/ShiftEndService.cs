/*
 * Runs the vehicle's shift on the device: choosing a start base, reporting shift start, reporting
 * shift end toward a chosen base, and reporting arrival at that base. Each operation loads the
 * first stored CheckInInfo record and reads or changes its current vehicle period; the reporting
 * operations call a network service and, only on success, update the period's State and write the
 * record back. The return base chosen at shift end is kept in the "shiftEndTrip" preference as
 * JSON: ReportShiftEndAsync writes it, GetSelectedBaseAsync reads it and ReportArriveToBaseAsync
 * removes it. ShiftStartAsync sends the StartBaseId that SetStartBaseAsync stored, so
 * SetStartBaseAsync has to run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.ShiftEnd;
using GalmeLio.Core.Network.Trips.Abstraction;

using GalmeLio.Core.Services.Base.Abstraction;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings.Base.Abstraction;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio.Core.Services.Trips
{
    public class ShiftEndService : IShiftEndService
    {
        private readonly ISyncService syncService;
        private readonly IBeaconService beaconService;
        /// <summary>
        /// Every method reads this storage through First(), so at least one CheckInInfo record must
        /// exist, or First() throws InvalidOperationException.
        /// </summary>
        private readonly IStorage<CheckInInfo> checkInInfoStorage;
        private readonly IStorage<PartnerBasesLocation> shiftEndBaseStorage;
        private readonly IShiftStartNetworkService shiftStartNetworkService;
        private readonly IShiftEndNetworkService shiftEndNetworkService;

        public ShiftEndService(ISyncService syncService, IBeaconService beaconService, IStorage<CheckInInfo> checkInInfoStorage,
            IStorage<PartnerBasesLocation> shiftEndBaseStorage, IShiftStartNetworkService shiftStartNetworkService,
            IShiftEndNetworkService shiftEndNetworkService)
        {
            this.syncService = syncService;
            this.beaconService = beaconService;
            this.checkInInfoStorage = checkInInfoStorage;
            this.shiftEndBaseStorage = shiftEndBaseStorage;
            this.shiftStartNetworkService = shiftStartNetworkService;
            this.shiftEndNetworkService = shiftEndNetworkService;
        }

        public async Task<List<PartnerBasesLocation>> GetBasesAsync()
        {
            var checkInInfo = (await checkInInfoStorage.GetAllAsync()).First();

            // A null base list becomes an empty list, so callers can enumerate the result without
            // a null check.
            return checkInInfo.PartnerBasesLocations ?? new List<PartnerBasesLocation>();
        }

        public async Task<VehiclePeriod> GetPeriodAsync()
        {
            var checkInInfo = (await checkInInfoStorage.GetAllAsync()).First();
            return checkInInfo.CurrentVehiclePeriod;
        }

        public Task<PartnerBasesLocation> GetSelectedBaseAsync()
        {
            // Returns null when no shift end has been reported or after arrival at the base has
            // cleared the key; the lookup is synchronous and wrapped in a completed task.
            string json = Preferences.Get("shiftEndTrip", null);
            PartnerBasesLocation basesLocation = json != null ? JsonConvert.DeserializeObject<PartnerBasesLocation>(json) : null;
            return Task.FromResult(basesLocation);
        }

        public async Task<IResult<object, ErrorServiceResponse>> ReportArriveToBaseAsync()
        {
            Point currentLocation = beaconService.GetLastLocation();
            var checkinInfo = (await checkInInfoStorage.GetAllAsync()).First();


            // The coordinate goes through the current culture's text form, where the decimal
            // separator may be a comma: "54,6872" becomes "54.6872" and is parsed with English
            // culture back to 54.6872. X is sent as latitude and Y as longitude.
            double lat = double.Parse(currentLocation.X.ToString().Replace(',', '.'), new CultureInfo("en"));
            double lng = double.Parse(currentLocation.Y.ToString().Replace(',', '.'), new CultureInfo("en"));

            var locationReport = new ArriveToBaseRequest
            {
                VehiclePeriodId = checkinInfo.CurrentVehiclePeriod.Id,
                CurrentVehicleLatitude = lat,
                CurrentVehicleLongitude = lng
            };

            var arriveToBaseResponse = await shiftEndNetworkService.ReportArriveToBaseAsync(locationReport);

            // Only on success does the period move to ShiftEnded and get saved, and the stored
            // return base is cleared, so GetSelectedBaseAsync then returns null.
            if (arriveToBaseResponse.IsSuccessful)
            {
                checkinInfo.CurrentVehiclePeriod.State = PeriodStatus.ShiftEnded;
                await checkInInfoStorage.Update(checkinInfo);

                Preferences.Remove("shiftEndTrip");

                return Result<object, ErrorServiceResponse>.Success(null);
            }

            // A NoConnection status gives a NoConnection result; any other failure passes the
            // server's ErrorData message on in a Failed result, and local state stays as it was.
            return arriveToBaseResponse.Status == NetworkReponseStatus.NoConnection
                ? Result<object, ErrorServiceResponse>.NoConnection()
                : Result<object, ErrorServiceResponse>.Failed(new ErrorServiceResponse { ErrorMessage = arriveToBaseResponse.ErrorData.Message });
        }

        public async Task<IResult<object, ErrorServiceResponse>> ReportShiftEndAsync(string baseId)
        {
            var checkinInfo = (await checkInInfoStorage.GetAllAsync()).First();
            // First() throws if no base has this id, so baseId must come from the list that
            // GetBasesAsync returns.
            var baseInfo = checkinInfo.PartnerBasesLocations.First(p => p.BaseId == baseId);

            Point currentLocation = beaconService.GetLastLocation();

            var shiftEndReport = new ShiftEndRequest()
            {
                VehiclePeriodId = checkinInfo.CurrentVehiclePeriod.Id,
                BaseId = baseId
            };

            var endResponse = await shiftEndNetworkService.ReportShiftEndAsync(shiftEndReport);


            if (endResponse.IsSuccessful)
            {
                // The chosen base is saved before the state changes, so the return trip's
                // destination can later be restored through GetSelectedBaseAsync.
                Preferences.Set("shiftEndTrip", JsonConvert.SerializeObject(baseInfo));
                checkinInfo.CurrentVehiclePeriod.State = PeriodStatus.ReturnToBase;
                await checkInInfoStorage.Update(checkinInfo);

                return Result<object, ErrorServiceResponse>.Success(null);
            }

            return endResponse.Status == NetworkReponseStatus.NoConnection
                ? Result<object, ErrorServiceResponse>.NoConnection()
                : Result<object, ErrorServiceResponse>.Failed(new ErrorServiceResponse { ErrorMessage = endResponse.ErrorData.Message });
        }

        /// <summary>
        /// Only the local record changes here; no network call is made, and ShiftStartAsync later
        /// sends the StartBaseId stored here.
        /// </summary>
        public async Task SetStartBaseAsync(PartnerBasesLocation @base)
        {
            var checkInInfo = (await checkInInfoStorage.GetAllAsync()).First();

            checkInInfo.CurrentVehiclePeriod.StartBaseId = @base.BaseId;
            checkInInfo.CurrentVehiclePeriod.StartBaseName = @base.Name;
            checkInInfo.CurrentVehiclePeriod.StartBaseAddress = @base.Address;
            checkInInfo.CurrentVehiclePeriod.StartBaseLongitude = @base.Longitude;
            checkInInfo.CurrentVehiclePeriod.StartBaseLatitude = @base.Latitude;

            await checkInInfoStorage.Update(checkInInfo);
        }

        public async Task<IResult<object, ErrorServiceResponse>> ShiftStartAsync()
        {
            var checkInInfo = (await checkInInfoStorage.GetAllAsync()).First();
            VehiclePeriod currentPeriod = checkInInfo.CurrentVehiclePeriod;

            var shiftStartReport = new ShiftStartRequest
            {
                VehiclePeriodId = currentPeriod.Id,
                BaseId = currentPeriod.StartBaseId
            };

            var startResponse = await shiftStartNetworkService.ShiftStartAsync(shiftStartReport);

            if (startResponse.IsSuccessful)
            {
                // The actual start time is stored as UTC Unix milliseconds, for example
                // 1700000000000 for a start at 1,700,000,000 seconds, and is written only after
                // the server accepted the start.
                checkInInfo.CurrentVehiclePeriod.ActualShiftStarted = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                checkInInfo.CurrentVehiclePeriod.State = PeriodStatus.ShiftStarted;
                await checkInInfoStorage.Update(checkInInfo);

                return Result<object, ErrorServiceResponse>.Success(null);
            }

            // The error mapping matches the other reports: NoConnection for no connection,
            // otherwise Failed with the server's message, and the period keeps its previous state.
            return startResponse.Status == NetworkReponseStatus.NoConnection
                ? Result<object, ErrorServiceResponse>.NoConnection()
                : Result<object, ErrorServiceResponse>.Failed(new ErrorServiceResponse { ErrorMessage = startResponse.ErrorData.Message });
        }
    }
}

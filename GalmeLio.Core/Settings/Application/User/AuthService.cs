/*
 * Manages the driver session: signing in, checking a vehicle in by licence plate, checking out,
 * logging out and choosing a vehicle period. Sign-in stores the access token, plate and ops-zone
 * values in IUserSettings. Check-in data lives in a CheckInInfo storage, and any stored record
 * there marks the shuttle as assigned. LoginAsync chains SignInAsync and then ShuttleCheckInAsync,
 * while LogOutAsync calls CheckOutAsync only when a check-in is stored; a successful check-out
 * wipes every storage and two preferences. Network failures become ErrorServiceResponse results
 * with localized messages, mostly through a shared error-code mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalmeLio.Core.Models;
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Network.User.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.Core.Settings.Base.Abstraction;
using GalmeLio.Core.Settings.Network.User.Abstraction;
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Resources;
using Xamarin.Essentials;

namespace GalmeLio.Core.Settings.Application.User
{
    public class AuthService : IAuthService
    {
        /// <summary>
        /// ResetAllStoragesAsync resets all six storages together; storage is also the one read and
        /// written for the current check-in.
        /// </summary>
        private readonly IStorage<CheckInInfo> storage;
        private readonly IStorage<TripModel> tripsStorage;
        private readonly IStorage<TripDetails> detailsStorage;
        private readonly IStorage<TransitInfo> transitInfoStorage;
        private readonly IStorage<CheckInInfo> checkinInfoStorage;
        private readonly IStorage<SyncUnit> syncUnitsStorage;
        private IAuthNetworkService authNetworkService;
        private IUserNetworkService userNetworkService;
        private IUserSettings userSettings;
        private IBeaconService beaconService;

        /// <summary>
        /// Maps server error codes from sign-in and check-in to localized messages. As an
        /// expression-bodied property it builds a new dictionary on every access, so the
        /// Localization values are read at that moment. Codes not listed fall through to each
        /// caller's own fallback message.
        /// </summary>
        Dictionary<string, string> checkinErrorMapping => new Dictionary<string, string>
        {
            {"D2G_DRIVER_VEHICLE_ALREADY_CHECK_IN", Localization.VehicleAlreadyCheckIn},
            {"D2G_DRIVER_VEHICLE_ALREADY_CHECKED_IN_TO_ANOTHER_VEHICLE", Localization.VehicleAlreadyCheckInToAnother},
            {"D2G_DRIVER_VEHICLE_OCCUPIED_IN_OTHER_ZONE", Localization.VehicleOtherOpsZone},
            {"D2G_DRIVER_VEHICLE_OCCUPIED_BY_OTHER_DRIVER", Localization.VehicleInOtherDriver},
            {"D2G_DRIVER_VEHICLE_NOT_FOUND", Localization.VehicleNotFound},
            {"D2G_DRIVER_VEHICLE_ALREADY_ASSIGNED", Localization.VehicleIsAssigned},
            {"D2G_DRIVER_VEHICLE_IS_ON_HOLD", Localization.VehicleIsOnHold},
            {"D2G_DRIVER_VEHICLE_IS_INACTIVE", Localization.VehicleIsInactive},
            {"D2G_DRIVER_LOGIN_FAILED_OPS_ZONE_NOT_AVAILABLE", Localization.NotRegiteredInOpsMessage}
        };

        public AuthService(IAuthNetworkService authNetworkService,
            IUserNetworkService userNetworkService,
            IUserSettings userSettings,
            IStorage<CheckInInfo> storage,
            IStorage<TripModel> tripsStorage,
            IStorage<TripDetails> detailsStorage,
            IStorage<TransitInfo> transitInfoStorage,
            IStorage<CheckInInfo> checkinInfoStorage,
            IStorage<SyncUnit> syncUnitsStorage,
            IBeaconService beaconService)
        {
            this.authNetworkService = authNetworkService;
            this.userNetworkService = userNetworkService;
            this.userSettings = userSettings;
            this.storage = storage;
            this.tripsStorage = tripsStorage;
            this.detailsStorage = detailsStorage;
            this.transitInfoStorage = transitInfoStorage;
            this.checkinInfoStorage = checkinInfoStorage;
            this.syncUnitsStorage = syncUnitsStorage;
            this.beaconService = beaconService;
        }

        /// <summary>
        /// Only checks that an access token is stored; nothing here validates it against the
        /// server.
        /// </summary>
        public bool IsAuthorized()
        {
            return userSettings.AccessToken is not null;
        }

        /// <summary>
        /// Calls the auth endpoint and, only if that succeeds, loads the ops-zone info. The result
        /// is success only when both calls succeed.
        /// </summary>
        public async Task<IResult<object, ErrorServiceResponse>> SignInAsync(AuthRequest request)
        {
            IResult<object, ErrorServiceResponse> result = null;
            IResult<AuthResponse, ErrorNetworkResponse> authResponse = await authNetworkService.SignInAsync(request);
            switch (authResponse.IsSuccessful)
            {
                case true:
                    // Token and plate are saved before the ops-zone request, and that request can
                    // still turn this call into a failure.
                    userSettings.AccessToken = authResponse.Data.AccessToken;
                    userSettings.LicensePlate = request.VehicleRegistrationPlate;
                    result = Models.Network.Result<object, ErrorServiceResponse>.Success(null);
                    break;
                case false:
                    switch (authResponse.Status)
                    {
                        case NetworkReponseStatus.BadRequest:
                            {
                                // A known code yields only the localized message, with no code.
                                // The two version codes keep the server's message and the code.
                                // Any other code is reported as invalid credentials, still
                                // carrying its code.
                                if (checkinErrorMapping.TryGetValue(authResponse.ErrorData.ErrorCode, out var message))
                                    result = Models.Network.Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                                        ErrorMessage = message
                                    });
                                else if (authResponse.ErrorData.ErrorCode == AuthResponseCodesConstants.VersionIsOutdated || authResponse.ErrorData.ErrorCode == AuthResponseCodesConstants.InvalidVersionFormat)
                                    result = Models.Network.Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                                        ErrorMessage = authResponse.ErrorData.Message,
                                        ErrorCode = authResponse.ErrorData.ErrorCode
                                    });
                                else
                                    result = Models.Network.Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                                        ErrorMessage = Localization.InvalidCredentials,
                                        ErrorCode= authResponse.ErrorData.ErrorCode
                                    });
                            }
                            break;
                        case NetworkReponseStatus.NoConnection:
                        // Any status other than BadRequest, not only NoConnection, is reported as
                        // a connection problem.
                        default:
                            result = Models.Network.Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                                ErrorMessage = Localization.NoConnection
                            });
                            break;
                    }
                    break;
            }
            // The ops-zone request runs only after a successful sign-in, and its failure replaces
            // the success result set above.
            if (authResponse.IsSuccessful)
            {
                IResult<OpsZoneInfo, ErrorNetworkResponse> opsZoneInfoResponse = await userNetworkService.GetOpsZoneInfo();
                switch (opsZoneInfoResponse.IsSuccessful)
                {
                    case true:
                        // Spaces are stripped from the phone number, so "12 34 56" becomes
                        // "123456"; a null number stays null.
                        userSettings.OperationPhoneNumber = opsZoneInfoResponse.Data.OperationPhoneNumber?.Replace(" ", string.Empty);
                        userSettings.StopWaitingTime = opsZoneInfoResponse.Data.StopWaitingTime;
                        userSettings.VehiclePositionFrequency = opsZoneInfoResponse.Data.VehiclePositionFrequency;
                        userSettings.TripRoutePositionFrequency = opsZoneInfoResponse.Data.TripRoutePositionFrequency;
                        // A zero from the server is replaced by 180: 0 gives 180, while 120 is
                        // kept as 120.
                        userSettings.TripStartRestrictionTime = opsZoneInfoResponse.Data.TripStartRestrictionTime != 0 ? opsZoneInfoResponse.Data.TripStartRestrictionTime : 180;
                        userSettings.MinTimeBeforeStartOfShift = opsZoneInfoResponse.Data.MinTimeBeforeStartOfShift;
                        break;
                    case false:
                        // On failure the user settings are cleared and the caller gets the
                        // no-connection message, whatever status the ops-zone request returned.
                        userSettings.ClearSettings();
                        result = Models.Network.Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                            ErrorMessage = Localization.NoConnection
                        });
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Signs the driver in and checks the vehicle of the plate in.
        /// </summary>
        public async Task<IResult<object, ErrorServiceResponse>> LoginAsync(string username, string password, string plate)
        {
            // AppVersion is taken from Xamarin.Essentials AppInfo.VersionString, the version
            // string of the running app.
            var signInResult = await SignInAsync(new AuthRequest
            {
                Username = username,
                Password = password,
                VehicleRegistrationPlate = plate,
                AppVersion = AppInfo.VersionString
            });
            if (!signInResult.IsSuccessful)
                return signInResult;

            var checkInResult = await ShuttleCheckInAsync(plate);
            // ShuttleCheckInAsync returns null when a check-in is already stored, so that case
            // counts as success and the sign-in result is returned.
            if (checkInResult is null || checkInResult.IsSuccessful)
                return signInResult;
            // A check-in failure is returned with its error data, and the settings written by
            // SignInAsync are left in place.
            return Models.Network.Result<object, ErrorServiceResponse>.BadRequest(checkInResult.ErrorData);
        }

        /// <summary>
        /// Contacts the server only when no check-in is stored. Otherwise it returns null rather
        /// than a result, so callers must handle null.
        /// </summary>
        public async Task<IResult<CheckInInfo, ErrorServiceResponse>> ShuttleCheckInAsync(string licensePlate)
        {
            IResult<CheckInInfo, ErrorServiceResponse> result = null;
            var storedCheckIn = (await storage.GetAllAsync())?.FirstOrDefault();
            if(storedCheckIn is null)
            {
                CheckInInfo checkInInfo;
                IResult<CheckInInfo, ErrorNetworkResponse> checkInResponse = await authNetworkService.LicensePlateCheckInAsync(licensePlate);
                switch (checkInResponse.IsSuccessful)
                {
                    case true:
                        checkInInfo = checkInResponse.Data;
                        // The server's CheckInInfo is saved so that IsShuttleAssigned,
                        // GetCheckInAsync and later calls here find it.
                        await storage.Update(checkInInfo, false);
                        result = Models.Network.Result<CheckInInfo, ErrorServiceResponse>.Success(checkInResponse.Data);
                        break;
                    case false:
                        switch (checkInResponse.Status)
                        {
                            case NetworkReponseStatus.BadRequest:
                                // Unmapped codes fall back to the FailedCheckIn text, formatted
                                // with the requested plate as its first argument.
                                if (checkinErrorMapping.TryGetValue(checkInResponse.ErrorData.ErrorCode, out var message))
                                    result = Models.Network.Result<CheckInInfo, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                                        ErrorMessage = message
                                    });
                                else
                                    result = Models.Network.Result<CheckInInfo, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                                        ErrorMessage = string.Format(Localization.FailedCheckIn, licensePlate)
                                    });
                                break;
                            case NetworkReponseStatus.NoConnection:
                            // As in SignInAsync, every status other than BadRequest maps to the
                            // no-connection message.
                            default:
                                result = Models.Network.Result<CheckInInfo, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                                    ErrorMessage = Localization.NoConnection
                                });
                                break;
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Local data is wiped only after the server accepts the check-out; a failed check-out
        /// leaves every storage intact.
        /// </summary>
        public async Task<IResult<object, ErrorServiceResponse>> CheckOutAsync()
        {
            IResult<object, ErrorServiceResponse> result = null;
            IResult<object, ErrorNetworkResponse> checkOutResponse = await authNetworkService.CheckOutAsync();
            switch (checkOutResponse.IsSuccessful)
            {
                case true:
                    await ResetAllStoragesAsync();
                    result = Models.Network.Result<object, ErrorServiceResponse>.Success(null);
                    break;
                case false:
                    switch (checkOutResponse.Status)
                    {
                        case NetworkReponseStatus.BadRequest:
                            // BadRequest passes the server's message through unchanged, unlike
                            // sign-in and check-in, which use the code mapping.
                            result = Models.Network.Result<object, ErrorServiceResponse>.BadRequest(new ErrorServiceResponse() {
                                ErrorMessage = checkOutResponse.ErrorData.Message
                            });
                            break;
                        case NetworkReponseStatus.NoConnection:
                        default:
                            // Other statuses use the NoConnection factory instead of an explicit
                            // localized message.
                            result = Models.Network.Result<object, ErrorServiceResponse>.NoConnection();
                            break;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Resets the six storages one after another, each await finishing before the next starts.
        /// It then sets lastUpdateTimestamp to 0 and periodSelected to false in Preferences.
        /// </summary>
        async Task ResetAllStoragesAsync()
        {
            await storage.ResetStorageAsync();
            await syncUnitsStorage.ResetStorageAsync();
            await tripsStorage.ResetStorageAsync();
            await detailsStorage.ResetStorageAsync();
            await transitInfoStorage.ResetStorageAsync();
            await checkinInfoStorage.ResetStorageAsync();
            Preferences.Set("lastUpdateTimestamp", 0L);
            Preferences.Set("periodSelected", false);
        }

        /// <summary>
        /// True when the check-in storage holds at least one record; the record's contents are not
        /// inspected.
        /// </summary>
        public async Task<bool> IsShuttleAssigned()
        {
            var checkInsInfo = await storage.GetAllAsync();
            var checkInInfo = checkInsInfo.FirstOrDefault();
            return checkInInfo is not null;
        }

        public async Task<IResult<object, ErrorServiceResponse>> LogOutAsync()
        {
            // Starts as success, so a driver without a stored check-in logs out with no network
            // call.
            IResult<object, ErrorServiceResponse> result = Models.Network.Result<object, ErrorServiceResponse>.Success(null);
            if ( await IsShuttleAssigned() )
            {
                var checkOutResult = await CheckOutAsync();
                // The beacon is disabled only after a successful check-out; on failure the
                // check-out error becomes the result.
                if (checkOutResult.IsSuccessful)
                    beaconService.DisableBeacon();
                else
                    result = checkOutResult;
            }
            // User settings are cleared in every case, including when check-out failed.
            userSettings.ClearSettings();
            return result;
        }

        public async Task<CheckInInfo> GetCheckInAsync()
        {
            // Returns the first stored check-in, or null when none is stored or GetAllAsync
            // returns null.
            return (await storage.GetAllAsync())?.FirstOrDefault();
        }

        public async Task SelectPeriodAsync(VehiclePeriod period)
        {
            // First throws InvalidOperationException when no check-in is stored, so a check-in
            // must exist before a period is selected.
            var checkInInfo = (await storage.GetAllAsync()).First();
            // Base addresses are looked up by id in the check-in's partner bases; an id with no
            // match leaves that address null.
            period.StartBaseAddress = checkInInfo.PartnerBasesLocations.FirstOrDefault(b => b.BaseId == period.StartBaseId)?.Address;
            period.EndBaseAddress = checkInInfo.PartnerBasesLocations.FirstOrDefault(b => b.BaseId == period.EndBaseId)?.Address;
            checkInInfo.CurrentVehiclePeriod = period;
            // The period is saved inside the check-in record, so the storage reset on check-out
            // removes it as well.
            await storage.Update(checkInInfo, false);
        }
    }
}

/*
 * Keeps the signed-in driver's account data and timing settings on the device: strings in
 * SecureStorage, numbers in Preferences, with a nullable field per value as an in-memory cache.
 * The constructor starts InitializeAsync without awaiting it, so getters called before it finishes
 * fall back to reading storage directly, and the string getters then block on the async read.
 * Setters write storage, update the cache and raise PropertyChanged. ClearSettings removes every
 * key this class stores and clears the cache, so later reads return the built-in defaults or null.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using GalmeLio.Core.Extensions;
using Xamarin.Essentials;

namespace GalmeLio.Core.Settings
{
    public class UserSettings : IUserSettings, INotifyPropertyChanged
    {
        /// <summary>
        /// A null field means the value is not cached yet, so the property getter reads the stored
        /// value instead.
        /// </summary>
        private string _accessToken;
        private string _username;
        private string _licensePlate;
        private string _operationPhoneNumber;
        private double? _stopWaitingTime;
        private double? _vehiclePositionFrequency;
        private double? _tripRoutePositionFrequency;
        private double? _tripStartRestrictionTime;
        private double? _minTimeBeforeStartOfShift;

        public event PropertyChangedEventHandler PropertyChanged;

        public UserSettings()
        {
            // This is fire-and-forget: the object is usable at once, and properties work before
            // loading completes because each getter falls back to storage.
            InitializeAsync().Forget();
        }

        public string AccessToken
        {
            get => _accessToken ?? SecureStorage.GetAsync("{accessToken}").Result;
            set
            {
                // Compares against the getter, which may itself read SecureStorage, and skips the
                // write and the event when the value is unchanged.
                if (AccessToken != value)
                {
                    // The storage write is started without awaiting it; the cached field is what
                    // later reads see first.
                    SecureStorage.SetAsync("{accessToken}", value);
                    _accessToken = value;
                    RaisePropertyChanged(nameof(AccessToken));
                }
            }
        }

        public string Username
        {
            get => _username ?? SecureStorage.GetAsync("Username").Result;
            set
            {
                if (Username != value)
                {
                    _username = value;
                    SecureStorage.SetAsync("Username", value);
                    RaisePropertyChanged(nameof(Username));
                }
            }
        }

        public string LicensePlate
        {
            get => _licensePlate ?? SecureStorage.GetAsync("LicensePlate").Result;
            set
            {
                if (LicensePlate != value)
                {
                    _licensePlate = value;
                    SecureStorage.SetAsync("LicensePlate", value);
                    RaisePropertyChanged(nameof(LicensePlate));
                }
            }
        }

        public string OperationPhoneNumber
        {
            get => _operationPhoneNumber ?? SecureStorage.GetAsync("OperationPhoneNumber").Result;
            set
            {
                if (OperationPhoneNumber != value)
                {
                    _operationPhoneNumber = value;
                    SecureStorage.SetAsync("OperationPhoneNumber", value);
                    RaisePropertyChanged(nameof(OperationPhoneNumber));
                }
            }
        }

        public double StopWaitingTime
        {
            // 15 is used when the key was never set or was removed by ClearSettings.
            get => _stopWaitingTime ?? Preferences.Get("stopWaitingTime", 15d);
            set
            {
                // Unlike the string properties, numeric setters write and raise PropertyChanged
                // even when the value is the same.
                _stopWaitingTime = value;
                Preferences.Set("stopWaitingTime", value);
                RaisePropertyChanged(nameof(StopWaitingTime));
            }
        }

        public double VehiclePositionFrequency
        {
            get => _vehiclePositionFrequency ?? Preferences.Get("vehiclePositionFrequency", 5d);
            set
            {
                _vehiclePositionFrequency = value;
                Preferences.Set("vehiclePositionFrequency", value);
                RaisePropertyChanged(nameof(VehiclePositionFrequency));
            }
        }

        public double TripRoutePositionFrequency
        {
            get => _tripRoutePositionFrequency ?? Preferences.Get("tripRoutePositionFrequency", 1d);
            set
            {
                _tripRoutePositionFrequency = value;
                Preferences.Set("tripRoutePositionFrequency", value);
                RaisePropertyChanged(nameof(TripRoutePositionFrequency));
            }
        }

        public double TripStartRestrictionTime
        {
            get => _tripStartRestrictionTime ?? Preferences.Get("tripStartRestrictionTime", 180d);
            set
            {
                _tripStartRestrictionTime = value;
                Preferences.Set("tripStartRestrictionTime", value);
                RaisePropertyChanged(nameof(TripStartRestrictionTime));
            }
        }

        public double MinTimeBeforeStartOfShift
        {
            get => _minTimeBeforeStartOfShift ?? Preferences.Get("minTimeBeforeStartOfShift", 30d);
            set
            {
                _minTimeBeforeStartOfShift = value;
                Preferences.Set("minTimeBeforeStartOfShift", value);
                RaisePropertyChanged(nameof(MinTimeBeforeStartOfShift));
            }
        }

        public void ClearSettings()
        {
            SecureStorage.Remove("{accessToken}");
            // Fields are reset to null along with removing the keys; otherwise the getters would
            // keep returning the cached old values.
            _accessToken = null;
            SecureStorage.Remove("Username");
            SecureStorage.Remove("LicensePlate");
            SecureStorage.Remove("OperationPhoneNumber");
            _username = _licensePlate = _operationPhoneNumber = null;

            Preferences.Remove("stopWaitingTime");
            Preferences.Remove("vehiclePositionFrequency");
            Preferences.Remove("tripRoutePositionFrequency");
            Preferences.Remove("tripStartRestrictionTime");
            Preferences.Remove("minTimeBeforeStartOfShift");
            // After this, StopWaitingTime falls through to Preferences.Get, finds no key and
            // returns 15 again.
            _stopWaitingTime = _vehiclePositionFrequency = _tripRoutePositionFrequency = _tripStartRestrictionTime = _minTimeBeforeStartOfShift = null;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // Nothing happens when no handler is subscribed; handlers run synchronously on the
            // setter's thread.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private async Task InitializeAsync()
        {
            // These reads use the same defaults as the getters, so the cached values match what a
            // getter would return.
            _stopWaitingTime = Preferences.Get("stopWaitingTime", 15d);
            _vehiclePositionFrequency = Preferences.Get("vehiclePositionFrequency", 5d);
            _tripRoutePositionFrequency = Preferences.Get("tripRoutePositionFrequency", 1d);
            _tripStartRestrictionTime = Preferences.Get("tripStartRestrictionTime", 180d);
            _minTimeBeforeStartOfShift = Preferences.Get("minTimeBeforeStartOfShift", 30d);

            // LicensePlate is not loaded here, so its getter reads SecureStorage until the
            // property is set.
            _accessToken = await SecureStorage.GetAsync("{accessToken}");
            _username = await SecureStorage.GetAsync("Username");
            _operationPhoneNumber = await SecureStorage.GetAsync("OperationPhoneNumber");
        }
    }
}

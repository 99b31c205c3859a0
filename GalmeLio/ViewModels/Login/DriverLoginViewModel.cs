/*
 * Drives the driver login screen. It collects username, password and plate, and allows login only
 * when all three are non-blank and no work is running. It also lets the driver pick the interface
 * language. LoginAsync sends the credentials to the auth service and loads the driver profile
 * whenever the service reports authorization. It then logs an analytics event and either moves to
 * period selection or shows the returned error in a dialog. The constructor builds one language
 * cell per supported language and marks the current one. ApplyLanguageCommand pushes whichever
 * cell is selected back to the localization service.
 */
using GalmeLio.Core.Constants;
using GalmeLio.Core.Constants.Analytics;
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Localization.Abstractions;
using GalmeLio.Core.Services.Platform.Abstraction;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Services.User.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.Core.Settings.Network;
using GalmeLio.ViewModels.App;
using GalmeLio.ViewModels.Trips;
using Microsoft.AppCenter.Analytics;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;



namespace GalmeLio.ViewModels.Login
{
    public class DriverLoginViewModel : BaseViewModel
    {
        #region FIELDS

        private readonly IAuthService authService;
        private readonly IUserService userService;
        private readonly ILocalizationService localizationService;
        private readonly IAppCenterService appCenterService;
        private readonly INavigatorService navigatorService;
        private string _username;
        private string _password;
        private string _plate;
        private IMvxCommand _loginCommand;
        private bool _isPasswordHidden = true;
        private IMvxCommand _applyLanguageCommand;
        private string _currentLanguage = "";
        private List<LanguageCellViewModel> _languages = new List<LanguageCellViewModel>();
        private IMvxAsyncCommand _openDevSettingsCommand;

        #endregion

        #region PROPERTIES

        public string Username
        {
            get { return _username; }
            set
            {
                SetProperty(ref _username, value);
                // Each credential setter also raises LoginIsAvailable, so a bound login button
                // re-evaluates as the driver types; without it the button would keep its first
                // state.
                RaisePropertyChanged(() => LoginIsAvailable);
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
                RaisePropertyChanged(() => LoginIsAvailable);
            }
        }

        public string Plate
        {
            get { return _plate; }
            set
            {
                SetProperty(ref _plate, value);
                RaisePropertyChanged(() => LoginIsAvailable);
            }
        }

        public bool IsPasswordHidden
        {
            get { return _isPasswordHidden; }
            set { SetProperty(ref _isPasswordHidden, value); }
        }

        public string CurrentLanguage
        {
            get { return _currentLanguage; }
            set { SetProperty(ref _currentLanguage, value); }
        }

        public List<LanguageCellViewModel> Languages
        {
            get { return _languages; }
            set { SetProperty(ref _languages, value); }
        }

        public string AppVersion => "v " + AppInfo.VersionString;

        /// <summary>
        /// Whitespace counts as empty: "bob", "  ", "AB12" gives false because the password is
        /// blank.
        /// </summary>
        public bool LoginIsAvailable =>
            !string.IsNullOrWhiteSpace(Username) &&
            !string.IsNullOrWhiteSpace(Password) &&
            !string.IsNullOrWhiteSpace(Plate) &&
            !IsBusy;

        #endregion

        #region CONSTRUCTOR

        public DriverLoginViewModel(IAuthService authService,
                                    IUserService userService,
                                    ILocalizationService localizationService,
                                    IAppCenterService appCenterService)
        {
            this.authService = authService;
            this.userService = userService;
            this.localizationService = localizationService;
            this.appCenterService = appCenterService;

            var languages = new List<LanguageCellViewModel>();
            // Cells follow the order in which the service lists the supported languages.
            localizationService.GetSupportedLanguages().ForEach(m => languages.Add(new LanguageCellViewModel(m)));
            Languages = languages;
            CurrentLanguage = localizationService.GetCurrentLanguage()?.FullName;
            // The current language's full name must match one cell; if none matches, including
            // when GetCurrentLanguage returns null and every cell has a name, First throws and
            // construction fails.
            Languages.First(l => l.FullName == CurrentLanguage).IsSelected = true;
        }

        #endregion

        #region COMMANDS

        /// <summary>
        /// The command is created on first read and cached in the field, so every binding shares
        /// one instance.
        /// </summary>
        public IMvxCommand LoginCommand => _loginCommand ??
            (_loginCommand = new MvxCommand(() => SingleExecute(LoginAsync)));

        public IMvxCommand ApplyLanguageCommand => _applyLanguageCommand ??
            (_applyLanguageCommand = new MvxCommand(() =>
            {
                // Takes the first cell marked selected; if no cell is selected, First throws.
                var selected = Languages.First(l => l.IsSelected);
                localizationService.SetCurrentLanguage(selected.ShortName);
                // The label is re-read from the service rather than copied from the cell, so it
                // shows the language the service reports after the change.
                CurrentLanguage = localizationService.GetCurrentLanguage()?.FullName;
                // The event name is the select-language constant, a space, then the short name, so
                // choosing "fr" appends " fr".
                Analytics.TrackEvent($"{Events.SelectLanguage} {selected.ShortName}");
            }));

        public IMvxAsyncCommand OpenDevSettingsCommand => _openDevSettingsCommand ??
            (_openDevSettingsCommand = new MvxAsyncCommand(OpenDevSettings));

        #endregion

        #region METHODS

        private async Task LoginAsync()
        {
            IsBusy = true;
            var loginResult = await authService.LoginAsync(Username, Password, Plate);
            // Authorization is checked separately from the login result, so the profile is loaded
            // whenever the service considers the driver authorized, whatever loginResult says.
            if (authService.IsAuthorized())
                await userService.LoadDriverProfile();
            if (loginResult.IsSuccessful)
            {
                Analytics.TrackEvent(Events.Login_S);
                await Navigation.Navigate<SelectPeriodViewModel>();
            }
            else
            {
                // A NoConnection status is logged as an offline failure; every other failure
                // status is logged as a plain failure.
                if (loginResult.Status == NetworkReponseStatus.NoConnection)
                    Analytics.TrackEvent(Events.Login_OF);
                else
                    Analytics.TrackEvent(Events.Login_F);
                // ErrorData is null-checked here, so a failure without error data shows a dialog
                // with a null message.
                await Dialog.ShowDialogAsync(Localization.Warning, loginResult.ErrorData?.ErrorMessage, Localization.Ok, () => { });
            }
            // IsBusy is cleared only after the navigation or the dialog await has completed.
            IsBusy = false;
        }

        private void CheckForReviewer()
        {
            var reviewers = new List<string>();
            reviewers.Add("APPLE");
            reviewers.Add("APPLE1");
            reviewers.Add("APPLE2");
            BaseNetworkService.SetGlobalRoot(reviewers.Contains(Username) ? "https://uat.shuttle-ci.example" : "https://shuttle-service.example");
        }

        private Task OpenDevSettings() => Navigation.Navigate<DevSettingsViewModel>();

        #endregion
    }
}

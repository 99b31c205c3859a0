/*
 * Supplies the About screen with the installed app version and an operator phone number read from
 * user settings, falling back to a fixed number when unset.
 */
using GalmeLio.Core.Resources;
using GalmeLio.Core.Settings;
using Xamarin.Essentials;

namespace GalmeLio.ViewModels.App
{
    public class AboutViewModel : BaseViewModel
    {

        public string AppVersion => AppInfo.VersionString;

        public string OperatorNumber { get; set; }

        public AboutViewModel(IUserSettings userSetting)
        {
            OperatorNumber = userSetting.OperationPhoneNumber ?? "+3200000000";
            Title = Localization.About;
        }
    }
}

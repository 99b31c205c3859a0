/*
 * Lets a developer switch the app's network root between three fixed hosts and see which one is
 * active. Prepare reads the current global root from BaseNetworkService into the label and
 * SelectedEnvironment. Each selection command assigns SelectedEnvironment, whose setter writes the
 * value back to BaseNetworkService and rewrites the label.
 */
using MvvmCross.Commands;
using System;
using Xamarin.Essentials;
using GalmeLio.Core.Settings.Network;
using GalmeLio.Core.Resources;

namespace GalmeLio.ViewModels.App
{
    public class DevSettingsViewModel : BaseViewModel
    {
        private string _environmentLabel;
        private string _selectedEnvironment;
        private IMvxCommand _onQaSelectedCommand;
        private IMvxCommand _onUatSelectedCommand;
        private IMvxCommand _onProdSelectedCommand;

        public string AppVersion => "Version: " + AppInfo.VersionString;

        public string EnvironmentLabel
        {
            get => _environmentLabel;
            set => SetProperty(ref _environmentLabel, value);
        }
            
        public string SelectedEnvironment
        {
            get => _selectedEnvironment;
            set
            {
                SetProperty(ref _selectedEnvironment, value);
                // The return value of SetProperty is ignored, so SetGlobalRoot runs even when the
                // same host is assigned again.
                SetEnvironment(SelectedEnvironment);
            }
        }

        /// <summary>
        /// Each command is built lazily on first access and cached in its field.
        /// </summary>
        public IMvxCommand OnQaSelectedCommand => _onQaSelectedCommand ??= new MvxCommand(OnQaSelected);
        public IMvxCommand OnUatSelectedCommand => _onUatSelectedCommand ??= new MvxCommand(OnUatSelected);
        public IMvxCommand OnProdSelectedCommand => _onProdSelectedCommand ??= new MvxCommand(OnProdSelected);

        public override void Prepare()
        {
            base.Prepare();
            EnvironmentLabel = "Environment: " + BaseNetworkService.GetGlobalRoot();
            // Going through the setter writes the unchanged root back through SetEnvironment and
            // sets the same label text that the previous line set.
            SelectedEnvironment = BaseNetworkService.GetGlobalRoot();
        }

        private void OnQaSelected()
        {
            SelectedEnvironment = "https://qa.shuttle-ci.example";
        }

        private void OnUatSelected()
        {
            SelectedEnvironment = "https://uat.shuttle-ci.example";
        }
        private void OnProdSelected()
        {
            SelectedEnvironment = "https://shuttle.example";
        }

        private void SetEnvironment(string selectedEnvironment)
        {
            BaseNetworkService.SetGlobalRoot(selectedEnvironment);
            EnvironmentLabel = "Environment: " + selectedEnvironment;
        }
    }
}

/*
 * Code-behind for a compiled XAML page that pushes the environment entry's text into its view
 * model once editing completes.
 */
using System;
using GalmeLio.ViewModels.App;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevSettingsPage : BaseContentPage<DevSettingsViewModel>
    {
        public DevSettingsPage()
        {
            InitializeComponent();
        }

        void OnEnvEditingCompleted(object sender, EventArgs e)
        {
            if (this.ViewModel != null)
            {
                // Null entry text is stored as an empty string, so SelectedEnvironment never
                // receives null.
                this.ViewModel.SelectedEnvironment = EnvEntry.Text ?? string.Empty;
            }
        }
    }
}

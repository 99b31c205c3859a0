using MvvmCross.Navigation.EventArguments;

namespace GalmeLio.ViewModels.Boarding
{
    /// <summary>The camera runs while the page is shown and its permission is checked then.</summary>
    public partial class EnterTicketViewModel
    {
        /// <summary>
        /// Each appearance re-enables the scanner and checks camera permission again.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            IsScannerEnabled = true;
            ValidateRequiredPermissions();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Detaches the handler attached in Initialize.
            Navigation.WillNavigate -= OnWillNavigate;
            base.ViewDestroy(viewFinishing);
        }

        private void OnWillNavigate(object sender, IMvxNavigateEventArgs e)
        {
            // Navigation to this same view model leaves the camera alone; any other target turns
            // off the scanner and torch.
            if (e.ViewModel == this)
                return;
            IsScannerEnabled = false;
            TorchEnabled = false;
        }
    }
}

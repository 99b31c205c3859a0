using System.Threading.Tasks;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings;
using MvvmCross.Commands;

namespace GalmeLio.ViewModels.Trips
{
    /// <summary>A message to operations (IOnTripService.ReportIssue) and the call to them; ParamsSet.CallOnly
    /// offers only the call.</summary>
    public class ReportIssueViewModel : BaseViewModel<ParamsSet, object>
    {
        private readonly IOnTripService onTripService;
        private readonly string operatorNumber;
        private string _message;
        private ParamsSet _paramsSet;
        private IMvxCommand _sendCommand;
        private IMvxCommand _callOperationsCommand;

        public ReportIssueViewModel(IOnTripService onTripService, IUserSettings userSettings)
        {
            this.onTripService = onTripService;
            // Falls back to a fixed number when the settings hold none.
            operatorNumber = userSettings.OperationPhoneNumber ?? "+3200000000";
            Title = Localization.ReportIssueTitle;
        }

        public bool IsCallOnly => _paramsSet == ParamsSet.CallOnly;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public IMvxCommand SendCommand => _sendCommand ??= new MvxCommand(() => SingleExecute(SendAsync));

        public IMvxCommand CallOperationsCommand => _callOperationsCommand ??= new MvxCommand(() => CallCommand.Execute(operatorNumber));

        /// <summary>
        /// Only stores the mode; IsCallOnly is derived from it.
        /// </summary>
        public override void Prepare(ParamsSet parameter)
        {
            _paramsSet = parameter;
        }

        /// <summary>
        /// A blank or whitespace message does nothing; otherwise a confirmation comes before
        /// sending. On success the page closes before the success dialog. On failure it stays open,
        /// so the message can be sent again.
        /// </summary>
        private Task SendAsync() => string.IsNullOrWhiteSpace(Message) ? Task.CompletedTask :
            Dialog.ShowDialogAsync(string.Empty, Localization.SendIssueReportConfirmation, Localization.Yes, async () =>
            {
                IsBusy = true;
                var sent = await onTripService.ReportIssue(Message);
                IsBusy = false;
                if (sent)
                {
                    await Navigation.Close(this);
                    await Dialog.ShowDialogAsync(string.Empty, Localization.ReportIssueSuccessful, Localization.Ok, () => { });
                }
                else
                    await Dialog.ShowDialogAsync(Localization.Error, Localization.ReportIssueFailed, Localization.Ok, () => { });
            }, Localization.No, () => { });
    }
}

/*
 * Runs a location onboarding popup that hands the user's choice back through two callbacks given
 * as navigation arguments. Prepare stores the callbacks, and the two commands built in the
 * constructor use them later.
 */
using System;
using MvvmCross.Commands;

namespace GalmeLio.ViewModels.Popup
{
	public class LocationOnboardingPopupViewModel : BaseViewModel<LocationOnboardingArgs, BaseViewModelResult<bool>>
	{
		private Action completeAction;
		private Action cancelAction;

		private IMvxCommand _mainCommand;

		public IMvxCommand MainCommand
		{
			get => _mainCommand;
			set => SetProperty(ref _mainCommand, value);
		}

		private IMvxCommand _cancelCommand;

		public IMvxCommand CancelCommand
		{
			get => _cancelCommand;
			set => SetProperty(ref _cancelCommand, value);
		}

		/// <summary>
		/// Each command closes the popup first and then runs its callback. The callbacks are set
		/// only in Prepare, so a command must not run before Prepare.
		/// </summary>
		public LocationOnboardingPopupViewModel()
		{
			MainCommand = new MvxCommand(() =>
			{
				Navigation.Close(this);
				completeAction.Invoke();
			});
			CancelCommand = new MvxCommand(() =>
			{
				Navigation.Close(this);
				cancelAction.Invoke();
			});
		}

		public override void Prepare(LocationOnboardingArgs args)
		{
			base.Prepare();
			completeAction = args.Complete;
			cancelAction = args.Cancel;
		}
	}

	public class LocationOnboardingArgs
	{
		public Action Complete;
		public Action Cancel;

		public LocationOnboardingArgs(Action complete, Action cancel)
		{
			Complete = complete;
			Cancel = cancel;
		}
	}
}

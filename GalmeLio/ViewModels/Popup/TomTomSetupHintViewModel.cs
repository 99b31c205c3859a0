/*
 * Shows a TomTom setup hint with a "don't remind me" switch kept in app preferences. The
 * completion action from Prepare runs after the popup closes.
 */
using System;
using MvvmCross.Commands;
using Xamarin.Essentials;

namespace GalmeLio.ViewModels.Popup
{
	public class TomTomSetupHintViewModel : BaseViewModel<Action, BaseViewModelResult<bool>>
	{
		private Action completeAction;

		private bool _notRemind;

		public bool NotRemind
		{
			get => _notRemind;
			set
			{
				// The flag is stored only as the key's presence: true writes the key, and false
				// removes it. ShiftEndViewModel checks for that key to skip this hint.
				SetProperty(ref _notRemind, value);
				if (value)
				{
					Preferences.Set("notRemindTomTomHint", value);
				}
				else
				{
					Preferences.Remove("notRemindTomTomHint");
				}
			}
		}

		private IMvxCommand _mainCommand;

		public IMvxCommand MainCommand
		{
			get => _mainCommand;
			set => SetProperty(ref _mainCommand, value);
		}

		public TomTomSetupHintViewModel()
		{
			// Restores the switch from the key's presence. The setter then writes the same state
			// back.
			NotRemind = Preferences.ContainsKey("notRemindTomTomHint");
			MainCommand = new MvxCommand(() =>
			{
			Navigation.Close(this);
			completeAction.Invoke();
		});
		}

		public override void Prepare(Action action)
		{
			base.Prepare();
			completeAction = action;
		}
	}
}

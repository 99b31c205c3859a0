/*
 * Backs a full-screen popup whose content and buttons come from one FullScreenDialogData object
 * passed to SetData. Every property raises change notifications through SetProperty, so a bound
 * view updates as SetData fills them. The main button is always wired, and the secondary button is
 * wired only when the data carries a secondary action.
 */
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using MvvmCross.Commands;

namespace GalmeLio.ViewModels.Popup
{
	public class FullScreenPopupViewModel: BaseViewModel
	{
		private string _image;
		public string Image
		{
			get => _image;
			set => SetProperty(ref _image, value);
		}

		private string _info;
		public string Info
		{
			get => _info;
			set => SetProperty(ref _info, value);
		}

		private string _mainText;
		public string MainText
		{
			get => _mainText;
			set => SetProperty(ref _mainText, value);
		}

		private IMvxCommand _mainCommand;
		public IMvxCommand MainCommand
		{
			get => _mainCommand;
			set => SetProperty(ref _mainCommand, value);
		}

		private bool _hasSecondaryAction;
		public bool HasSecondaryAction
		{
			get => _hasSecondaryAction;
			set => SetProperty(ref _hasSecondaryAction, value);
		}

		private string _secondaryText;
		public string SecondaryText
		{
			get => _secondaryText;
			set => SetProperty(ref _secondaryText, value);
		}

		private IMvxCommand _secondaryCommand;
		public IMvxCommand SecondaryCommand
		{
			get => _secondaryCommand;
			set => SetProperty(ref _secondaryCommand, value);
		}

		/// <summary>
		/// Each command's lambda keeps the data object and reads its action only when the button is
		/// pressed. A null main action makes the main button do nothing.
		/// </summary>
		public void SetData(FullScreenDialogData fullScreenDialogData)
		{
			Image = fullScreenDialogData.Image;
			Info = fullScreenDialogData.Info;
			MainText = fullScreenDialogData.MainButtonText;
			MainCommand = new MvxCommand(() =>
			{
				fullScreenDialogData.MainButtonAction?.Invoke();
			});
			// With no secondary action, SecondaryText and SecondaryCommand are left as they were;
			// only HasSecondaryAction turns false.
			HasSecondaryAction = fullScreenDialogData.SecondaryButtonAction != null;
			if (HasSecondaryAction)
			{
				SecondaryText = fullScreenDialogData.SecondaryButtonText;
				SecondaryCommand = new MvxCommand(() =>
				{
					fullScreenDialogData.SecondaryButtonAction?.Invoke();
				});
			}
		}
	}
}

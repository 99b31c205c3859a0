/*
 * Lets the user pick a depot from the list the shift service returns, then starts or ends a shift
 * at that depot, depending on the BaseShiftType passed in when the screen is opened. Prepare
 * stores that mode. Initialize then fills Bases, or, when the list is empty, shows an alert that
 * either closes the screen or closes it and opens the phone dialer. A tapped item goes from
 * BaseSelectedCommand through HandleClick to a Yes/No confirmation. Only Yes calls the service:
 * ending a shift navigates on to ShiftEndViewModel, while starting one closes this screen and
 * returns the chosen base as its result.
 */
using GalmeLio.Core.Models.Authorization;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Services.Trips.Abstraction;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GalmeLio.ViewModels.ShiftEnd
{
	public class SelectBaseViewModel : BaseViewModel<BaseShiftType, PartnerBasesLocation>
	{
		private readonly IShiftEndService shiftEndService;
		private BaseShiftType type;
		IMvxCommand _baseSelectedCommand;
		public MvxObservableCollection<PartnerBasesLocation> Bases { get; set; } = new MvxObservableCollection<PartnerBasesLocation>();
		/// <summary>
		/// The tapped item is cast straight to PartnerBasesLocation, so the bound list must hold
		/// only Bases entries.
		/// </summary>
		public IMvxCommand BaseSelectedCommand =>
			_baseSelectedCommand ?? (_baseSelectedCommand = new MvxCommand<ItemTappedEventArgs>(async args => await HandleClick((PartnerBasesLocation)args.Item)));

		private Task HandleClick(PartnerBasesLocation item)
		{
			// Any mode other than ShiftStart is handled as a shift end.
			return type == BaseShiftType.ShiftStart ? ShiftStartAsync(item) : ShiftEndAsync(item);
		}

		public SelectBaseViewModel(IShiftEndService shiftEndService)
		{
			this.shiftEndService = shiftEndService;
			Title = Localization.SelectDepotAddress;
		}

		public override void Prepare(BaseShiftType parameter)
		{
			base.Prepare(parameter);
			// Must run before any tap, since HandleClick reads type to choose the flow.
			type = parameter;
		}

		public override async Task Initialize()
		{
			await base.Initialize();

			var basesList = await shiftEndService.GetBasesAsync();

			if (basesList.Any())
				Bases.AddRange(basesList);
			else
				await Dialog.ShowDialogAsync(string.Empty, Localization.EmptyBasesListAlert, null, async () =>
				{
					await Navigation.Close(this);
					PhoneDialer.Open("+15550100199");
				}, null, () => Navigation.Close(this));
		}

		private Task ShiftEndAsync(PartnerBasesLocation baseInfo)
		{
			return Dialog.ShowDialogAsync(string.Empty, string.Format(Localization.InitShiftEndConfirmation, baseInfo.Address), Localization.Yes,
				async () =>
				{
					// The shift end is reported before navigating, so ShiftEndViewModel opens only
					// after the report call has completed.
					await shiftEndService.ReportShiftEndAsync(baseInfo.BaseId);
					await Navigation.Navigate<ShiftEndViewModel, PartnerBasesLocation, object>(baseInfo);
				}, Localization.No, () => { });
		}

		private Task ShiftStartAsync(PartnerBasesLocation baseInfo)
		{
			return Dialog.ShowDialogAsync(string.Empty, string.Format(Localization.ShiftConfirmation, baseInfo.Address), Localization.Yes, async () =>
			{
				// The start base is stored before the shift is started, and the screen closes
				// last, returning baseInfo to the caller.
				await shiftEndService.SetStartBaseAsync(baseInfo);
				await shiftEndService.ShiftStartAsync();
				await Navigation.Close(this, baseInfo);
			}, Localization.No, () => { });
		}
	}
}

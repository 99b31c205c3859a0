/*
 * Turns one booking and its trip into display strings for a ticket screen. All values are computed
 * once in Prepare from a TicketInfoParameter, and the view only reads them. The view model has no
 * commands and loads nothing on its own.
 */
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Resources;
using System;
using System.Linq;

namespace GalmeLio.ViewModels.Trips
{
	public class TicketInfoViewModel : BaseViewModel<TicketInfoParameter, object>
	{
		private string _userInitials;

		public string UserInitials
		{
			get => _userInitials;
			set => SetProperty(ref _userInitials, value);
		}

		private bool _isAnonimous;

		public bool IsAnonimous
		{
			get => _isAnonimous;
			set => SetProperty(ref _isAnonimous, value);
		}

		private string _userFullName;

		public string UserFullName
		{
			get => _userFullName;
			set => SetProperty(ref _userFullName, value);
		}

		private string _departure;

		public string Departure
		{
			get => _departure;
			set => SetProperty(ref _departure, value);
		}

		private string _arrival;

		public string Arrival
		{
			get => _arrival;
			set => SetProperty(ref _arrival, value);
		}

		private string _status;
		public string Status
		{
			get => _status;
			set => SetProperty(ref _status, value);
		}

		private string _adults;

		public string Adults
		{
			get => _adults;
			set => SetProperty(ref _adults, value);
		}

		private string _children;

		public string Children
		{
			get => _children;
			set => SetProperty(ref _children, value);
		}

		private string _tripNumber;

		public string TripNumber
		{
			get => _tripNumber;
			set => SetProperty(ref _tripNumber, value);
		}

		/// <summary>
		/// A plain auto-property that raises no change notification, so the view sees only the
		/// value Prepare assigns before binding.
		/// </summary>
		public string PhoneNumber { get; set; }

		private string _tripType;

		public string TripType
		{
			get => _tripType;
			set => SetProperty(ref _tripType, value);
		}

		private DateTimeOffset _date;

		public DateTimeOffset Date
		{
			get => _date;
			set => SetProperty(ref _date, value);
		}

		private string _extraPlace;

		public string ExtraPlace
		{
			get => _extraPlace;
			set => SetProperty(ref _extraPlace, value);
		}
		
		private  string _flightNumber;


		public string FlightNumber
		{
			get => _flightNumber;
			set => SetProperty(ref _flightNumber, value);
		}

		public override void Prepare(TicketInfoParameter parameter)
		{
			base.Prepare();
			Title = Localization.TicketInfoTitle;
			Booking booking = parameter.Booking;
			TripDetails tripDetails = parameter.TripDetails;
			UserInitials = booking.Initials;
			UserFullName = booking.FullName;
			IsAnonimous = booking.IsAnonimous;
			// Exactly 1 gives the singular text. Any other count, including 0, goes through the
			// plural format: 3 gives Localization.Adults formatted with 3.
			Adults = booking.AdultCount == 1L ? Localization.Adult : string.Format(Localization.Adults, booking.AdultCount);
			// The child text is driven by InfantCount, with the same singular and plural rule as
			// adults.
			Children = booking.InfantCount == 1L ? Localization.Child : string.Format(Localization.Children, booking.InfantCount);
			ExtraPlace = string.Format(Localization.ExtraLuggage, booking.ExtraPlaceCount);
			PhoneNumber = booking.BookingUserPhone;
			TripNumber = booking.BoardingCode;
			Status = booking.BookingStatus.HumanizeWithLocale();
			// An empty flight number becomes null rather than an empty string.
			FlightNumber = !string.IsNullOrEmpty(parameter.Booking.FlightNumber) ? parameter.Booking.FlightNumber : null;
			TripType = tripDetails.TripType.ToString();
			// For D2G trips the arrival is the trip's own arrival address. Otherwise it is the
			// address of the stop whose BookingId matches this booking, and First throws if no
			// stop matches.
			Arrival = tripDetails.TripType == Core.Models.Trips.TripType.D2G ? tripDetails.ArrivalAddress : tripDetails.Stops.First(s =>s.Value.BookingId == booking.BookingId).Value.StopAddressDetails;
			// This mirrors Arrival: G2D trips use the trip's departure address, and other types
			// use this booking's stop.
			Departure = tripDetails.TripType == Core.Models.Trips.TripType.G2D ? tripDetails.DepartureAddress : tripDetails.Stops.First(s => s.Value.BookingId == booking.BookingId).Value.StopAddressDetails;
			// AssumedArrivalTime is read as Unix milliseconds. D2G takes this booking's stop, and
			// other types take the first stop with no BookingId; for example, a value of 60000
			// becomes one minute after the Unix epoch.
			Date = DateTimeOffset.FromUnixTimeMilliseconds(tripDetails.TripType == Core.Models.Trips.TripType.D2G ? tripDetails.Stops.First(t => t.Value.BookingId == booking.BookingId).Value.AssumedArrivalTime : tripDetails.Stops.First(t => !t.Value.BookingId.HasValue).Value.AssumedArrivalTime);
		}
	}

	/// <summary>
	/// Prepare dereferences both properties without checks, so both must be set.
	/// </summary>
	public class TicketInfoParameter
	{
		public TripDetails TripDetails { get; set; }
		public Booking Booking { get; set; }
	}
}

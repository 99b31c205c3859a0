/*
 * Tracks one trip's current stop, its bookings, and its arrival and syncing flags. Its Id is the
 * TripId rendered as a string.
 */
using System;
using System.Collections.Generic;
using GalmeLio.Core.Settings.Base;

namespace GalmeLio.Core.Models.Trips
{
    public class TransitInfo : IStorageItem
    {
        public Guid TripId { get; set; }
        
        public string BookingId { get; set; }
        
        public bool IsArrived { get; set; }

        public bool IsSyncing { get; set; }

        public DateTimeOffset AllowableDepartureTime { get; set; }

        public List<Booking> Bookings { get; set; }

        public Stop Stop { get; set; }

        /// <summary>
        /// Casts the long StopNumber to int and yields 0 when Stop is null.
        /// </summary>
        public int StopNumber => (int) (this.Stop?.StopNumber ?? 0);

        public int StopsCount { get; set; }
        
        public string Id => this.TripId.ToString();


        /// <summary>
        /// Guid.Parse throws on a null or malformed id, so no instance exists without a valid
        /// TripId.
        /// </summary>
        public TransitInfo(string tripId)
        {
            this.TripId = Guid.Parse(tripId);
        }
    }
}

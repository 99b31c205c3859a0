/*
 * Pairs a trip id with a booking id as strings, and each instance gets a new Guid string Id on
 * construction.
 */
using System;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Trips
{
    public class BoardingRequest : IUnitData
    {
        public string TripId { get; set; }

        public string BookingId { get; set; }

        public string Id { get; protected set; }

        public BoardingRequest()
        {
            Id = Guid.NewGuid().ToString();
        }
    }
}

/*
 * Value type holding a booking's counts, names and boarded flag.
 */
using System.Linq;

namespace GalmeLio.Core.Models.Trips
{
    public struct BookingModel
    {
        public int PassengerCount { get; set; }

        public int LuggageCount { get; set; }

        public int InfantCount { get; set; }

        public string FirstName;

        public string LastName;

        public bool IsBoarded { get; set; }

        /// <summary>
        /// Takes each name's first character as it is, without upper-casing; a null name adds
        /// nothing, so "anna" and "Lee" give "aL".
        /// </summary>
        public string Initials => $"{FirstName?.FirstOrDefault()}{LastName?.FirstOrDefault()}";

        public string FullName => $"{FirstName} {LastName}";
    }
}

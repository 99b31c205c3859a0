/*
 * Describes one stored item that wraps an IUnitData payload together with its Type, an Index and
 * several flags. The constructor assigns a new Guid string Id that only subclasses can replace.
 */
using System;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Settings.Base;

namespace GalmeLio.Core.Models
{
    public class SyncUnit : IStorageItem
    {
        public SyncUnit()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; protected set; }

        public long Index { get; set; }

        public IUnitData Data { get; set; }

        public Type Type { get; set; }
        
        public bool IsUrgent { get; set; }

        /// <summary>
        /// Starts true, unlike the other flags, which start false.
        /// </summary>
        public bool IsRequired { get; set; } = true;

        public bool IsSingleInstance { get; set; }

        public TimeSpan? ExpirationTime { get; set; }
    }
}

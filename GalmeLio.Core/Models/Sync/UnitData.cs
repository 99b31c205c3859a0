/*
 * Base for payloads that each get a new Guid string Id, fixed once constructed.
 */
using System;
using GalmeLio.Core.Models.Trips;


namespace GalmeLio.Core.Models.Sync
{
    public abstract class UnitData : IUnitData
    {
        public UnitData()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Id { get; }
    }
}

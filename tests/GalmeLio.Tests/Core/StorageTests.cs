/*
 * Drives one in-process Storage of TripModel through add, update, get, remove and reset while two
 * kinds of observable watch it: the whole list and a single id. Each call is awaited before its
 * effect is asserted, so the observers have already been notified. The store is reset first,
 * because it may keep state between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using GalmeLio.Core.Models.Trips;
using GalmeLio.Core.Settings.Base;
using Xunit;

namespace GalmeLio.Tests.Core
{
    public class StorageTests
    {
        [Fact]
        public async Task Storage_updates_gets_removes_and_resets_and_tells_its_observers()
        {
            var storage = new Storage<TripModel>();
            // Resetting first clears anything a previous test left behind.
            await storage.ResetStorageAsync();
            var all = await storage.GetAllObservableAsync();
            IList<TripModel> seen = null;
            // The subscription pushes the whole list on every change, so seen always holds the
            // latest contents.
            using var subscription = all.Subscribe(items => seen = items);

            await storage.AddEntitiesAsync(new List<TripModel> { new TripModel { Id = "a", AdultCount = 2 }, new TripModel { Id = "b" } });
            Assert.Equal(new[] { "a", "b" }, seen.Select(t => t.Id).OrderBy(i => i));

            await storage.Update(new TripModel { Id = "a", AdultCount = 3 });
            Assert.Equal(3, (await storage.GetById("a")).AdultCount);

            TripModel seenA = null;
            using var onA = (await storage.GetObservableByIdAsync("a")).Subscribe(t => seenA = t);
            // Removal goes by Id alone; the other fields of the passed object do not matter.
            await storage.Remove(new TripModel { Id = "a" });
            Assert.Null(await storage.GetById("a"));
            Assert.Equal(new[] { "b" }, seen.Select(t => t.Id));

            // After removal, an entity with the same id is added again as a new entry, and a fresh
            // id subscription gets the current value, AdultCount 4.
            await storage.Update(new TripModel { Id = "a", AdultCount = 4 }); // added again: a new observer sees it
            using var onNewA = (await storage.GetObservableByIdAsync("a")).Subscribe(t => seenA = t);
            Assert.Equal(4, seenA.AdultCount);

            await storage.ResetStorageAsync();
            // A reset pushes null to the list observers rather than an empty list, while
            // GetAllAsync returns empty.
            Assert.Null(seen);
            Assert.Empty(await storage.GetAllAsync());
        }
    }
}

/*
 * Pairs two sequences, added and removed entities, set once in the constructor. They are stored as
 * given, with no null checks.
 */
using System.Collections.Generic;

namespace GalmeLio.Core.Settings.Base
{
    public class MergeResult<T>
    {
        public readonly IEnumerable<T> AddedEntities;
        public readonly IEnumerable<T> RemovedEntities;

        public MergeResult(IEnumerable<T> addedEntities, IEnumerable<T> removedEntities)
        {
            AddedEntities = addedEntities;
            RemovedEntities = removedEntities;
        }
    }
}

/*
 * Queue-based synchronization: callers enqueue sync units, can force syncing to start, observe
 * status changes, and await the final status of the current synchronization task. The error
 * handler is exposed alongside.
 */
using GalmeLio.Core.Models;
using GalmeLio.Core.Services.Handlers;
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Services.Base.Abstraction
{
    public interface ISyncService
    {
        void ForceStartSyncing();

        Task AddToQueueAsync(SyncUnit syncUnit);

        IObservable<SyncService.Status> ExecutionStatus { get; }

        ISyncErrorHandler ErrorHandler { get; }

        Task<SyncService.Status> SynchronizationTask { get; }
    }
}

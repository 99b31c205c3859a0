using System.Threading.Tasks;

namespace GalmeLio.Core.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>Runs the task without waiting for it; its failure is observed and dropped.</summary>
        public static async void Forget(this Task task)
        {
            try
            {
                await task;
            }
            catch (System.Exception e)
            {
                // A task run through an async void method must not throw, so the failure is sent
                // to App Center as a handled error.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }
    }
}

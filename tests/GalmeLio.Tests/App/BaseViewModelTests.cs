/*
 * Checks that a command whose task faults inside SingleExecute does not leave the view model
 * blocked, so a second command passed through the same path still runs.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace GalmeLio.Tests.App
{
    public class BaseViewModelTests
    {
        /// <summary>A view model whose commands run through SingleExecute, as every screen's do.</summary>
        sealed class Screen : GalmeLio.ViewModels.BaseViewModel
        {
            public void Execute(Func<Task> command) => SingleExecute(command);
        }

        [Fact]
        public void A_command_that_fails_leaves_the_next_command_free_to_run()
        {
            TestApp.FreshDevice();
            TestApp.RunHere();
            var screen = new Screen();
            var ran = false;

            // The faulted task comes first; if SingleExecute kept its running state after the
            // failure, the next call would be skipped and ran would stay false.
            screen.Execute(() => Task.FromException(new InvalidOperationException("navigation failed")));
            screen.Execute(() => { ran = true; return Task.CompletedTask; });

            Assert.True(ran);
        }
    }
}

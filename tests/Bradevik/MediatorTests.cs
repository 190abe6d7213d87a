/*
 * Checks that RemoteControlMediator routes a command object to the handler registered for its type
 * and wraps the outcome in a result. The result has status Ok with any returned data, or status
 * Error with the exception's message, or is null when no handler exists. Handlers are registered
 * under a per-test recipient object, and Dispose unregisters it from the default Messenger, so
 * handlers from one test do not answer commands sent in the next. The synchronous and asynchronous
 * forms are exercised both with and without returned data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Bradevik.RemoteControl;
using Bradevik.RemoteControl.Commands;
using Bradevik.RemoteControl.Infrastructure;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace DRAVOLIA.Tests.Bradevik
{
    /// <summary>
    /// The mediator and the service share MVVM Light's default Messenger and the static tokens, so
    /// their tests run one at a time and each unregisters its handlers.
    /// </summary>
    [CollectionDefinition("Bradevik", DisableParallelization = true)]
    public class BradevikCollection
    {
    }

    [Collection("Bradevik")]
    public class MediatorTests : IDisposable
    {
        /// <summary>
        /// Key under which every handler in a test is registered. xUnit creates a new class
        /// instance for each test, so Dispose removes exactly that test's handlers.
        /// </summary>
        private readonly object recipient = new object();

        public void Dispose() => Messenger.Default.Unregister(recipient);

        [Fact]
        public void HandlerGetsTheCommandAndTheResultIsOk()
        {
            var volume = 0;
            // The handler writes into a local, so the assertion proves it ran with the command's
            // own values.
            RemoteControlMediator.Register<IntensityProfileSetVolumeCommand>(recipient, c => volume = c.Volume);

            var result = RemoteControlMediator.Invoke(new IntensityProfileSetVolumeCommand { Volume = 70 });

            Assert.Equal(ExecutionStatus.Ok, result.Status);
            // A successful call leaves Exception null; on failure it holds the message text, as
            // the next test shows.
            Assert.Null(result.Exception);
            Assert.Equal(70, volume);
        }

        [Fact]
        public void HandlerExceptionBecomesAnErrorResultWithItsMessage()
        {
            // The handler throws, and the mediator is expected to catch it rather than let it
            // reach the caller.
            RemoteControlMediator.Register<CompetitionButtonClickCommand>(recipient, c => throw new InvalidOperationException("no race running"));

            var result = RemoteControlMediator.Invoke(new CompetitionButtonClickCommand { Button = CompetitionButton.Start });

            Assert.Equal(ExecutionStatus.Error, result.Status);
            // Exception is compared to a string: the result carries only the message text, not the
            // exception object.
            Assert.Equal("no race running", result.Exception);
        }

        [Fact]
        public async Task CommandWithoutHandlerGivesNull()
        {
            // All four Invoke forms return null, not an Error result, when nothing is registered
            // for the command type; no test here registers any of these four types.
            Assert.Null(RemoteControlMediator.Invoke(new StopRouteCommand()));
            Assert.Null(RemoteControlMediator.Invoke<GetGaugeCommand, string>(new GetGaugeCommand()));
            Assert.Null(await RemoteControlMediator.InvokeAsync(new StopVideoCommand()));
            Assert.Null(await RemoteControlMediator.InvokeAsync<UpdateAllCommand, string>(new UpdateAllCommand()));
        }

        [Fact]
        public void DataCommandReturnsTheHandlersDataOrItsError()
        {
            // The two-type-argument Register form names the data type the handler returns.
            RemoteControlMediator.Register<GetExternalScreensCommand, List<int>>(recipient, c => new List<int> { 3, 5 });
            RemoteControlMediator.Register<UpdateMusicCommand, string>(recipient, c => throw new InvalidOperationException("music folder missing"));

            var screens = RemoteControlMediator.Invoke<GetExternalScreensCommand, List<int>>(new GetExternalScreensCommand());
            var update = RemoteControlMediator.Invoke<UpdateMusicCommand, string>(new UpdateMusicCommand());

            Assert.Equal(ExecutionStatus.Ok, screens.Status);
            Assert.Equal(new[] { 3, 5 }, screens.Data);
            Assert.Equal(ExecutionStatus.Error, update.Status);
            Assert.Equal("music folder missing", update.Exception);
            // On error, Data stays at its default, which is null for a reference type such as
            // string.
            Assert.Null(update.Data);
        }

        [Fact]
        public async Task AsyncCommandsAwaitTheHandlersTask()
        {
            var favorite = false;
            // The handler finishes only after a delay, so the flag can be true only if InvokeAsync
            // awaited the returned task before producing the result.
            RemoteControlMediator.RegisterAsync<SetFavoriteCommand>(recipient, async c =>
            {
                await Task.Delay(20);
                favorite = c.Type == FavoriteType.Route;
            });
            RemoteControlMediator.RegisterAsync<StopMusicCommand>(recipient, async c =>
            {
                // Task.Yield makes the throw happen after the handler has returned its task, so
                // the error arrives through the task rather than synchronously from the call.
                await Task.Yield();
                throw new InvalidOperationException("player gone");
            });
            RemoteControlMediator.RegisterAsync<UpdateVideosCommand, string>(recipient, async c =>
            {
                await Task.Delay(20);
                return "12 videos";
            });

            var set = await RemoteControlMediator.InvokeAsync(new SetFavoriteCommand { Type = FavoriteType.Route });
            var stop = await RemoteControlMediator.InvokeAsync(new StopMusicCommand());
            var update = await RemoteControlMediator.InvokeAsync<UpdateVideosCommand, string>(new UpdateVideosCommand());

            Assert.Equal(ExecutionStatus.Ok, set.Status);
            Assert.True(favorite);
            Assert.Equal(ExecutionStatus.Error, stop.Status);
            Assert.Equal("player gone", stop.Exception);
            Assert.Equal(ExecutionStatus.Ok, update.Status);
            Assert.Equal("12 videos", update.Data);
        }
    }
}

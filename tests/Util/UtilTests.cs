/*
 * Checks the counting-loop extensions, including loops that point away from their end, and the
 * empty periodic task executor.
 */
using System;
using DRAVOLIA.Util;
using DRAVOLIA.Util.Time;
using Xunit;

namespace DRAVOLIA.Tests.Util
{
    public class UtilTests
    {
        [Fact]
        public void LoopsIncludingTheirEndCountTowardsItOnly()
        {
            var down = new System.Collections.Generic.List<int>();
            // Counting down from 3 with the end included visits 3, 2 and 1 in that order.
            3.DownTo(1).Including().Do(down.Add);
            Assert.Equal(new[] { 3, 2, 1 }, down);

            // a loop that counts away from its end never runs, with or without the end
            1.DownTo(3).Including().Do(i => throw new InvalidOperationException($"ran at {i}"));
            3.UpTo(1).Including().Do(i => throw new InvalidOperationException($"ran at {i}"));
        }

        [Fact]
        public void EmptyPeriodicTaskExecutorCanBePausedAndContinued()
        {
            var executor = PeriodicTaskExecutor.Empty;

            // Pausing and then awaiting Continue on the empty executor must leave it Stopped
            // rather than running.
            executor.Pause();
            executor.Continue().Wait();

            Assert.Equal(PeriodicTaskExecutor.ExecutionState.Stopped, executor.State);
        }
    }
}

/*
 * Samples the position of the machine's first head about 30 times a second into a shared list and
 * derives the head speed from the latest samples. The constructor starts sampling at once, so
 * every instance runs its own periodic task. Tick appends under a lock on the list, and HeadSpeed
 * takes the same lock while it averages the speeds of up to the last ten sample intervals and
 * reports the average as millimetres per second.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using DRAVOLIA.ControlSystem.Core.Lifecycle;
using DRAVOLIA.Geometry;
using DRAVOLIA.Util.Time;
using UnitsNet;

namespace DRAVOLIA.ControlSystem.Core.Diagnostics
{
    [AutoCreate]
    [Export]
    public class DiagnosticsService
    {
        protected readonly Machine.Machine machine;
        
        /// <summary>
        /// 1000 / 30 gives about 33.3 ms between samples.
        /// </summary>
        private readonly TimeSpan TICK_INTERVAL = TimeSpan.FromMilliseconds(1000.0 / 30);

        /// <summary>
        /// Sized for 64000 samples, a little over 35 minutes at 30 per second; once full, the older
        /// half is removed. Locked by its users, as samples are added on the task's thread.
        /// </summary>
        protected readonly List<Tuple<DateTime, Vector3>> positions = new List<Tuple<DateTime, Vector3>>(64000);

        [ImportingConstructor]
        public DiagnosticsService(Machine.Machine machine)
        {
            this.machine = machine;
            StartTracking();
        }

        private void StartTracking()
        {
            var task = new PeriodicTaskExecutor(new SimplePeriodicTask(Tick), TICK_INTERVAL);
            task.Run();
        }

        private void Tick()
        {
            lock (positions)
            {
                // RemoveRange keeps the capacity at 64000, so this equality test fires again after
                // another 32000 samples.
                if (positions.Count == positions.Capacity)
                    positions.RemoveRange(0, positions.Count / 2);
                positions.Add(new Tuple<DateTime, Vector3>(DateTime.Now, machine.Heads[0].Position));
            }
        }

        /// <summary>
        /// Caller must hold the lock, and index + 1 must be below Count.
        /// </summary>
        private double CalculateSpeedForIndex(int index)
        {
            var pos1 = positions[index];
            var pos2 = positions[index + 1];
            var distance = pos1.Item2.DistanceTo(pos2.Item2);
            var time = pos2.Item1 - pos1.Item1;
            // Distance per second; example: samples 3 apart and 0.1 s apart give 30.
            return distance * (1/time.TotalSeconds);
        }

        public Speed HeadSpeed()
        {
            lock (positions)
            {
                var count = positions.Count;
                // With fewer than two samples there is no interval yet, and the speed is zero.
                if (count < 2)
                    return Speed.FromMillimetersPerSecond(0);
                // Example: 100 samples give 10 intervals starting at index 89, the last pairing 98
                // with 99; 5 samples give 4 intervals starting at index 0.
                var itemsToCount = Math.Min(10, count - 1);
                var speeds = new double[itemsToCount];
                var startIndex = count - itemsToCount - 1;

                for (var i = 0; i < itemsToCount; i++)
                {
                    speeds[i] = CalculateSpeedForIndex(startIndex + i);
                }

                // Every interval counts equally in the average, whatever its length in time.
                return Speed.FromMillimetersPerSecond(speeds.Average());
            }
        }
    }
}

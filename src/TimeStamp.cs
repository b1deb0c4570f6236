/*
 * Holds two frame-timing helpers. TimeStamp measures time since Start against an optional
 * duration. It treats DateTime.MaxValue as not started or not paused, and it shifts every check by
 * the time spent paused. Metronome counts calls to Tick and fires on every takt-th call, and it
 * can stop after a fixed number of firings.
 */
using Microsoft.Xna.Framework;
using System;
using Parkza.Engine;

namespace Parkza
{
    public class TimeStamp
    {

        private long _ms = 0;

        public long GetTimeStampTime { get { return _ms; } }


        /// <summary>
        /// Holds the total milliseconds of completed pauses; GetPauseDiff adds the pause that is
        /// still running.
        /// </summary>
        int pauseDiff = 0;

        public TimeStamp()
        {
            pauseStart = DateTime.MaxValue;
        }

        DateTime stamp = DateTime.MaxValue;



        public bool Initialized
        {
            get
            {
                return stamp != DateTime.MaxValue;
            }
        }

        public bool MSEllapsed(long ms)
        {
            // Both checks widen the threshold by all paused time: after Start(1000) and a 300 ms
            // pause, TimePassed tests against 1300 ms.
            return Utility.MSEllapsed(stamp, ms + pauseDiff + GetPauseDiff());
        }

        public bool TimePassed()
        {
            return Utility.MSEllapsed(stamp, _ms + pauseDiff + GetPauseDiff());
        }

        public DateTime pauseStart { get; set; }


        internal void Pause()
        {
            pauseStart = DateTime.Now;
        }

        internal void UnPause()
        {
            // Folds the finished pause into the total before clearing the marker, so GetPauseDiff
            // returns 0 again.
            pauseDiff += GetPauseDiff();
            pauseStart = DateTime.MaxValue;
        }

        private int GetPauseDiff()
        {
            if (pauseStart != DateTime.MaxValue)
            {
                return (int)(DateTime.Now - pauseStart).TotalMilliseconds;
            }
            return 0;
        }

        internal void Start()
        {
            stamp = DateTime.Now;

        }

        internal void Start(long ms)
        {
            _ms = ms;
            Start();
        }

        public int TimeSinceStart
        {
            // Excludes paused time: 2000 ms after Start, with 500 ms spent paused, this gives
            // 1500.
            get { return (int)(DateTime.Now - stamp).TotalMilliseconds - pauseDiff - GetPauseDiff(); }
        }

        internal void AddTime(int p)
        {
            // Moving the stamp later delays every elapsed-time check by p milliseconds.
            stamp = stamp.AddMilliseconds(p);
        }
    }

    public class Metronome
    {
        int counter = 0;


        int takt = 0;
        int totalTicks = 0;

        int maxTicks = 0;


        public Metronome(int takt, int maxTicks = -1)
        {
            this.takt = takt;
            this.maxTicks = maxTicks;
        }

        public void ResetLimitedTicker(int maxTicks)
        {
            this.maxTicks = maxTicks;
            this.totalTicks = 0;
        }

        public bool Finished
        {
            get
            {
                // A negative limit means unlimited, and Finished is then true, just as it is once
                // the limit is reached.
                return maxTicks < 0 || !(totalTicks < maxTicks);
            }
        }

        public bool Tick()
        {
            if (maxTicks >= 0)
                if (totalTicks >= maxTicks)
                {
                    TickedLastTick = false;
                    return false;
                }


            counter++;

            // With takt 3 and maxTicks 2, calls 3 and 6 return true; after that the limit is met
            // and every call returns false. A takt of 0 or 1 fires on every call.
            if (counter >= takt)
            {
                counter = 0;
                if(maxTicks >= 0)
                    totalTicks++;

                TickedLastTick = true;
            }
            else
            {
                TickedLastTick = false;
            }


            return TickedLastTick;
        }

        public bool TickedLastTick { get; set; }
    }
}

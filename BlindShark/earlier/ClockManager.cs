using System;
using System.Collections;

namespace BlindShark
{
	public sealed class ClockManager
	{
		private ClockManager() //singleton class
		{
			this.timeEventList = new ArrayList();
			startUpTime = ClockManager.GetTime();
			// The first Tick measures time since this singleton was created.
			timeOfLastTick = ClockManager.GetTime();
		}

		//====================
		// Methods
		//====================

		/// <summary>
        /// Gets the amount of system time in milliseconds since the last system start up.
        /// </summary>
        public static int GetTime() { return Environment.TickCount; } //ms since system startup

        /// <summary>
        /// Adds a TimeEvent to the collection.
        /// </summary>
        /// <param name="t">A valid TimeEvent instance to be added.</param>
		public static void AddTimeEvent(TimeEvent t)
		{
            instance.timeEventList.Add(t);
            // Kept sorted by time left at insertion only; later ticks do not re-sort.
            instance.timeEventList.Sort();
		}

		/// <summary>
        /// Updates time-measuring mechanisms, executes TimeEvents, and clears dead events.
        /// </summary>
		public static void Tick() //begin new frame
		{
			// Must run first so ExecuteTimeEvents spends this frame's elapsed time.
			instance.MeasureProgramSpeed();
			instance.ExecuteTimeEvents();
			// Runs after execution so events that used their last life this tick are removed in
			// the same frame.
			instance.PurgeList();
		}

		/// <summary>
        /// Removes a TimeEvent from the collection, if it exists.
        /// </summary>
        /// <param name="t">Any TimeEvent instance.</param>
		public static void Remove(TimeEvent t)
		{
			if(instance.timeEventList.Contains(t))
			{
                instance.timeEventList.Remove(t);
            }
		}

        /// <summary>
        /// Calculates frames per second. Useful for flipping back the visual canvas or
        /// executing a time event every 100ms for example.
        /// </summary>
        public static int FPS
        {
            get
            {
                if (instance.timeBetweenFrames != 0)
                    return Convert.ToInt32(1000.0f / instance.timeBetweenFrames);
                else
                    return 0;
            }
        }

        //====================
        // Internal Methods
        //====================

        /// <summary>
        /// Reduces the stored delay on each TimeEvent.
        /// </summary>
		private void ExecuteTimeEvents()
		{
            // Events are only marked dead here and removed in PurgeList. The loop runs over a copy,
            // because a callback may add or remove events through the manager.
            foreach (TimeEvent te in timeEventList.ToArray())
            {
                if (!te.IsPaused)
                {
                    te.SpendTime(instance.timeBetweenFrames);
                    if (te.TimeLeft <= 0.0f)
                    {
                        te.ExecCall();
                        if (!te.IsImmortal) te.DecreaseLife();
                        te.Reset();
                    }
                }
            }
		}

        /// <summary>
        /// Removes dead TimeEvents from the TimeEvent collection.
        /// </summary>
		private void PurgeList()
		{
			// The list can shrink during the loop, so the limit is adjusted alongside each
			// removal.
			int lim = timeEventList.Count;
			for(int i = 0; i < lim; i++)
			{
				TimeEvent te = (TimeEvent)timeEventList[i];
				if(te.IsDead)
				{
					timeEventList.Remove(te);
					lim--;
					// Stepping back compensates for Remove shifting later items down, so the
					// element now at index i is not skipped.
					i--;
				}
			}
		}

		/// <summary>
        /// Updates the timeBetweenFrames and timeOfLastTick variables.
        /// </summary>
		private void MeasureProgramSpeed()
		{
            // Both readings use Environment.TickCount, which wraps after about 24.9 days of uptime;
            // the integer difference is still the right delta across the wrap.
            instance.timeBetweenFrames = ClockManager.GetTime() - timeOfLastTick;
			this.timeOfLastTick = ClockManager.GetTime();
		}

		//====================
		// Member Variables
		//====================

		private static ClockManager instance = new ClockManager();
		private ArrayList timeEventList;
		private int startUpTime;
		private float timeBetweenFrames;
		private int timeOfLastTick;
	}
}

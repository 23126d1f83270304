using System;

using System.Collections;

namespace BlindShark
{
	/// <summary>
	/// A global frame clock. It runs the timed events, measures the frame delta from
	/// Environment.TickCount in milliseconds, and counts FPS about once a second.
	/// </summary>
	public sealed class ClockManager
	{
		private ArrayList timeEventList;
		
		private int startUpTime;
		private float timeBetweenFrames;
		private int timeOfLastTick;
		
		private int		_iFramesCounter;
		private int		_iFPS;
		private int		_iCumulatedTime;

		private static ClockManager instance = new ClockManager();

		// Whole milliseconds: a float holds them exactly only for the first 4.6 hours of uptime.
		public static int GetTime() { return (Environment.TickCount); }

		
		public static void AddTimeEvent(TimeEvent t)
		{
			instance.timeEventList.Add(t);
			// Sorted by time left when added; the order in which events fire within a tick follows
			// this list.
			instance.timeEventList.Sort();
		}
		
		public static void Tick()
		{
			instance.MeasureProgramSpeed();
			instance.ExecuteTimeEvents();
			instance.PurgeList();
			
			// The FPS figure is the number of frames counted over just over 1000 ms of summed
			// deltas.
			instance._iCumulatedTime += Convert.ToInt32(instance.timeBetweenFrames);
			instance._iFramesCounter++;
			if (instance._iCumulatedTime > 1000) {
				instance._iFPS = instance._iFramesCounter;
				instance._iFramesCounter = 0;
				instance._iCumulatedTime = 0;
			}
		}

		public static void Remove(TimeEvent t)
		{
			if (instance.timeEventList.Contains(t))
				instance.timeEventList.Remove(t);
		}

		public static int FPS { 
			get { return instance._iFPS; } 
		}

		private ClockManager()
		{
			timeEventList = new ArrayList();
			
			startUpTime		= GetTime();
			timeOfLastTick	= GetTime();
			
			_iFramesCounter	= 0;
			_iFPS			= 0;
			_iCumulatedTime	= 0;
		}	

		private void ExecuteTimeEvents()
		{
			// On this countdown TimeEvents one by one
			for(int i = 0; i < timeEventList.Count; i++) {
				TimeEvent t = (TimeEvent)timeEventList[i];
				
				if (!t.IsPaused) {
					t.SpendTime(timeBetweenFrames);		// termine son temps et
					
					// A timer fires at most once per tick, whatever the overshoot. Reset puts back
					// the full length, so the time overshot is lost.
					if (t.TimeLeft <= 0f) {				// si le TimeEvent a fini sa tâche 
						t.ExecCall();					// Execute the call
						
						if (!t.IsImmortal) {
							t.DecreaseLife();			// On décrémente sa vie de 1
						}
						
						t.Reset();						// Reset the timeEvent
					}
				}
			}
		}

		private void PurgeList()
		{
			// We get the size of the number of not dead TimeEvents and delete all the others

			for (int i = 0, j = timeEventList.Count; i < j; i++) {
				TimeEvent t = (TimeEvent)timeEventList[i];
				if (t.IsDead) {
					timeEventList.Remove(t);
					j--;
					i--;	// the next event has moved down into slot i
				}
			}
		}

		private void MeasureProgramSpeed()
		{
			timeBetweenFrames = GetTime() - timeOfLastTick;
			timeOfLastTick = GetTime();
		}
	}
}

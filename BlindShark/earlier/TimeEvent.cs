using System;

namespace BlindShark
{
	/// <summary>
	/// Purpose: Executes a method after a pre-determind amount of time.
	/// 			Can also substract from a life counter.
	/// </summary>
	public class TimeEvent : IComparable
	{
		/// <summary>
        /// The meat of the class, holds the method to be called after the proscribed delay.
        /// </summary>
        public delegate void Call();

		private float timeLeft;
		private float length;
		private bool dead;
		private bool immortal;
		private int lifeLeft;
		private bool paused;
		private Call call;

		/// <summary>
        /// Indicates whether or not this instance is dead and awaiting removal.
        /// </summary>
        public bool IsDead { get { return dead; } }
        /// <summary>
        /// Indicates whether or not the current time event is paused.
        /// </summary>
        public bool IsPaused { get { return paused; } set { paused = value; } }
        /// <summary>
        /// Indicates how long is left until this time event executes.
        /// </summary>
        public float TimeLeft { get { return timeLeft; } }
        /// <summary>
        /// Determines whether or not this instance falls under a timed life, or eternal life.
        /// </summary>
        public bool IsImmortal { get { return immortal; } }


        /// <summary>
        /// Creates a mortal TimeEvent, that is, a TE with a fixed number of executions.
        /// </summary>
        /// <param name="repeatNumber">The number of times this TimeEvent is executed before
        /// its destruction. Must be greater than zero.</param>
        /// <param name="delayToCall">The time, in milliseconds, until this TimeEvent is executed.</param>
        /// <param name="c">A method with no return type and no parameters.</param>
		public TimeEvent(int repeatNumber, float delayToCall, Call c)
		{
			// Delay is in milliseconds, matching the tick deltas passed to SpendTime.
			length = delayToCall;
			timeLeft = length;
			dead = false;
			immortal = false;
			lifeLeft = repeatNumber;
			paused = false;
			// Wraps the given delegate in a new Call.
			call = new Call(c);
		}

        /// <summary>
        /// Creates an immortal TimeEvent, that is, one that will execute for the entire
        /// run of the program or until it is manually destroyed.
        /// </summary>
        /// <param name="delayToCall">The time, in milliseconds, until this TimeEvent is executed.</param>
        /// <param name="c">A method with no return type and no parameters.</param>
        public TimeEvent(float delayToCall, Call c)
		{
			length = delayToCall;
			timeLeft = length;
			dead = false;
			immortal = true;
			// Immortal events never call DecreaseLife, so this counter is never read for them.
			lifeLeft = 0;
			paused = false;
			call = new Call(c);
		}

        /// <summary>
        /// Sorts TimeEvent by time left. This is to help facilitate more efficient searching
        /// and purging of the list.
        /// TimeEvents will be ordered according to how soon they are to be executed. A class
        /// with a soon-to-be-executed TimeEvent will be near the front of the list, and
        /// a class with an 'later' TimeEvent will be near the end of the list.
        /// </summary>
        /// <param name="rhs">A TimeEvent instance.</param>
        /// <returns>An integer indicating how close this class is to being executed.</returns>
		public int CompareTo(object rhs)
		{
			// Throws InvalidCastException if rhs is not a TimeEvent.
			TimeEvent rtc = (TimeEvent)rhs;
			// Order follows time left at the moment of comparison, e.g. 50ms sorts before 200ms;
			// it goes stale as ticks spend time.
			return this.timeLeft.CompareTo(rtc.timeLeft);
		}

		/// <summary>
        /// Subtracts a specified amount of time from the timer.
        /// </summary>
        /// <param name="time">A value, in milliseconds, to subtract from the time left variable.</param>
		public void SpendTime(float time)
		{
			// timeLeft may go negative when a tick overshoots the delay.
			timeLeft -= time;
		}

        /// <summary>
        /// Executes the delegated method.
        /// </summary>
		public void ExecCall()
		{
			call();
		}

		/// <summary>
        /// Decreases the lifetime counter by 1. If this drops the counter to zero, then
        /// the TimeEvent is marked for deletion.
        /// </summary>
        public void DecreaseLife()
        {
            lifeLeft--;
            // A count of zero or less at construction is spent on the first run, so such an event
            // still fires once before being marked dead.
            if (lifeLeft <= 0)
            {
                dead = true;
            }
        }

        /// <summary>
        /// Resets the TimeEvent timer so it can execute its method again.
        /// </summary>
		public void Reset()
		{
			// Restores the full delay rather than carrying any overshoot, so a 100ms event reached
			// at -30ms next waits another 100ms.
			timeLeft = length;
		}
	}
}

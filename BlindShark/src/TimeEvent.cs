/*
 * A countdown in milliseconds that calls a delegate each time it runs out, as ClockManager drives
 * it. The first constructor allows a number of calls, after which IsDead is set; the second makes
 * the event immortal. CompareTo orders events by time left.
 */
using System;

namespace BlindShark
{	
	public class TimeEvent : IComparable
	{
		private float timeLeft;
		private float length;
		private bool dead;
		private bool immortal;
		private int lifeLeft;
		private bool paused;
		
		private Call call;
		public delegate void Call();

		
		public bool IsDead		{ get { return dead;	} }
		public bool IsPaused {
			get { return paused; }
			set { paused = value; }
		}
		public float TimeLeft	{ get { return timeLeft;} }
		public bool IsImmortal	{ get { return immortal;} }
		
		public TimeEvent(int repeatNumber, float delayToCall, Call c)
		{
			length		= delayToCall;
			timeLeft	= length;
			dead		= false;
			immortal	= false;
			lifeLeft	= repeatNumber;
			paused		= false;
			call = new Call(c);
		}
		
		public TimeEvent(float delayToCall, Call c)
		{
			length		= delayToCall;
			timeLeft	= length;
			dead		= false;
			immortal	= true;
			lifeLeft	= 0;
			paused		= false;
			call = new Call(c);
		}
		
		public int CompareTo(object rhs)
		{
			TimeEvent rhsr = (TimeEvent)rhs;
			return timeLeft.CompareTo(rhsr.timeLeft);
		}
		
		public void SpendTime(float time) { timeLeft -= time; }
		
		public void ExecCall() { call(); }
		
		public void DecreaseLife()
		{
			lifeLeft--;
			if (lifeLeft <= 0)
				dead = true;
		}

		/// <summary>
		/// Restores the full length without carrying any overshoot: with length 1000 and 1030
		/// spent, the next call comes a full 1000 ms after this one.
		/// </summary>
		public void Reset() { timeLeft = length; }
	}
}

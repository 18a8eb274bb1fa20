/*
 * Runs an action repeatedly while a condition holds, pacing the calls so that each starts at least
 * one frame interval after the previous one began.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.EyeGaze.Util
{
	public class ActionRepeater
	{
		private readonly Func<bool> _condition;

		private readonly Action _action;

		private readonly TimeSpan _timePerFrame;

		public ActionRepeater(Func<bool> condition, Action action, TimeSpan perFrame)
		{
			_condition = condition;
			_action = action;
			_timePerFrame = perFrame;
		}

		public Task StartNewTask()
		{
			return Task.Run(delegate
			{
				Start();
			});
		}

		public void Start()
		{
			DateTime frameStart = DateTime.Now;
			// The condition is checked before the wait, so the action still runs once after the
			// wait even if the condition turned false meanwhile. Example: a 33 ms frame with a 10
			// ms action leaves about 23 ms of waiting, and an action slower than the frame runs
			// again at once.
			while (_condition())
			{
				TimeSpan elapsed = DateTime.Now - frameStart;
				TimeSpan remaining = _timePerFrame - elapsed;
				if (remaining > TimeSpan.Zero)
				{
					Task.Delay(remaining).Wait();
				}
				frameStart = DateTime.Now;
				_action();
			}
		}
	}
}

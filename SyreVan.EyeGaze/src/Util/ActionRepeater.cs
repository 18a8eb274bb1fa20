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
			DateTime now = DateTime.Now;
			while (_condition())
			{
				TimeSpan timeSpan = DateTime.Now - now;
				TimeSpan timeSpan2 = _timePerFrame - timeSpan;
				if (timeSpan2 > TimeSpan.Zero)
				{
					Task.Delay(timeSpan2).Wait();
				}
				now = DateTime.Now;
				_action();
			}
		}
	}
}

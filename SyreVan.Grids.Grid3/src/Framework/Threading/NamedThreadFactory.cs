/*
 * Builds background threads that carry the given name and, on Windows only, can be put in a
 * single-threaded apartment before they start. The queue overload runs the queue's DoWork on the
 * new thread and can leave it unstarted, while the action overload always starts it. Each thread
 * body is wrapped so that an exception is logged with the thread's name instead of leaving the
 * thread.
 */
namespace SyreVan.Grids.Grid3.Framework.Threading
{
	using System;
	using System.Threading;
	using SyreVan.Threading;

	/// <summary>Makes the program's named background threads: one that runs an action, or one that works through a queue.</summary>
	public sealed class NamedThreadFactory : INamedThreadFactory
	{
		public INamedThread<T> Create<T>(string name, BlockingExecutionQueue<T> queue, bool sta = false, bool autoStart = true)
		{
			var thread = new NamedThread<T>(name, queue.DoWork, sta);
			if (autoStart)
				thread.Start();
			return thread;
		}

		public INamedThread Create(string name, Action action, bool sta = false)
		{
			var thread = new NamedThread<object>(name, action, sta);
			thread.Start();
			return thread;
		}

		private sealed class NamedThread<T> : INamedThread<T>
		{
			private readonly Thread _thread;

			public NamedThread(string name, Action action, bool sta)
			{
				_thread = new Thread(() => Run(name, action)) { Name = name, IsBackground = true };
				if (sta && OperatingSystem.IsWindows())
					_thread.SetApartmentState(ApartmentState.STA);
			}

			public void Start() => _thread.Start();

			public void Wait() => _thread.Join();

			private static void Run(string name, Action action)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Logger.Instance.Error($"Thread '{name}' failed: {e}");
				}
			}
		}
	}
}

/*
 * Creates named threads from either a BlockingExecutionQueue or one Action, with an optional sta
 * setting.
 */
namespace SyreVan.Grids.Grid3.Framework.Threading
{
	using System;
	using SyreVan.Threading;

	public interface INamedThreadFactory
	{
		INamedThread<T> Create<T>(string name, BlockingExecutionQueue<T> queue, bool sta = false, bool autoStart = true);

		INamedThread Create(string name, Action action, bool sta = false);
	}
}

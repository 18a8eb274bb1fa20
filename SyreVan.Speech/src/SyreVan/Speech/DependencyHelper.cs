using System;
using System.Threading;
using SyreVan.ComponentModel;

namespace SyreVan.Speech
{
	/// <summary>
	/// A helper to ensure that dependency libraries can be resolved in the
	/// same location as the engines without modifying the global state of
	/// the process.
	/// </summary>
	static class DependencyHelper
	{
		static readonly object _lockObject = new object();

		/// <summary>
		/// A helper to temporarily set the `CurrentDirectory` such that
		/// dependency libraries inside the `directory` can be resolved.
		/// </summary>
		/// <remarks>
		/// This method is serialized in order to prevent concurrent engine
		/// loading from interfering with each other.  Although using a
		/// mutex is blunt, the affect of this should be minimal, since it
		/// will only be engaged when the engine is being loaded, which
		/// should be rare in normal operation.
		/// </remarks>
		public static IDisposable SetCurrentDirectory(string directory)
		{
			var initialDirectory = default(string);
			Monitor.Enter(_lockObject);
			try {
				initialDirectory = Environment.CurrentDirectory;
				Environment.CurrentDirectory = directory;
			} catch { Monitor.Exit(_lockObject); throw; }

			return new DisposeAction(delegate {
				try {
					Environment.CurrentDirectory = initialDirectory;
				} finally {
					Monitor.Exit(_lockObject);
				}
			});
		}
	}
}

namespace SyreVan.Grids.Grid3.Framework.ErrorHandling
{
	using System;

	public interface ISentryService
	{
		/// <summary>
		/// Sends an exception to Sentry.io error recording service only once.
		/// </summary>
		/// <param name="ex">The exception that was thrown.</param>
		/// <param name="exceptionId">An identifier for the exception to be sent rather than preceded by a unique code to prevent multiple unique events being logged for the same exception.</param>
		void CaptureExceptionOneTime(Exception ex, string exceptionId);
	}
}

/*
 * Connects crash reporting to the globally registered telemetry service. Each method does nothing,
 * or returns null, when telemetry is disabled. Each also swallows every exception, so a failure
 * here cannot disturb crash handling.
 */
using System;
using SyreVan.CrashReporting;
using SyreVan.CrashReporting.Contracts.Jira;
using SyreVan.Grids.Grid3.Framework.EventLogging;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Framework.ErrorHandling
{
	public static class TelemetryCrashHandler
	{
		public static TelemetryData GetTelemetryData()
		{
			try
			{
				var telemetryService = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();
				if (!telemetryService.TelemetryEnabled)
				{
					return null;
				}

				return new TelemetryData
				{
					TelemetryInstallationId = GridApp.ComputerSettings.TelemetrySettings.ApplicationInstallationId,
					TelemetrySessionId = telemetryService.GetTelemetrySessionId()
				};
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Records the crash and then closes all grid sessions. TrackCrashEvent below records the
		/// crash but leaves sessions open.
		/// </summary>
		public static void CloseTelemetrySessions(CrashReporterResponseDto crashResponse)
		{
			try
			{
				var telemetryService = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();
				if (!telemetryService.TelemetryEnabled)
				{
					return;
				}

				telemetryService.TrackCrashEvent(crashResponse);
				telemetryService.CloseAllGridSessions();

			}
			catch (Exception)
			{
			}
		}

		public static void TrackCrashEvent(CrashReporterResponseDto crashResponse)
		{
			try
			{
				var telemetryService = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();
				if (!telemetryService.TelemetryEnabled)
				{
					return;
				}

				telemetryService.TrackCrashEvent(crashResponse);
			}
			catch (Exception)
			{
			}
		}
	}
}

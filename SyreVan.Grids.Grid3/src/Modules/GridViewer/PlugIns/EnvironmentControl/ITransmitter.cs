using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using System;
using System.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;

public interface ITransmitterFactory
{
	ITransmitter Create(TransmitterType type, string ipdaddress, string port, TransmittersSettings settings);
}

public interface ITransmitter : IDisposable
{
	/// <summary>
	/// User-facing string that indicates a command is passed but does not have a value assigned to it
	/// </summary>
	string MissingCodeMessage { get; }

	/// <summary>
	/// Transmits a single command to the environment control device
	/// </summary>
	bool SinglePress(CommandExecutionContext context);
	
	/// <summary>
	/// Transmits a command to the environment control device repeatedly, until either the specified duration has elapsed or cancellation
	/// is requested on the CancellationToken.
	/// </summary>
	bool HoldDown(CommandExecutionContext context, TimeSpan duration);

	/// <summary>
	/// Starts listening for transmissions and learns new commands
	/// </summary>
	string Learn(CancellationToken cancellationToken, IProgress<LearnProgress> progress);
}

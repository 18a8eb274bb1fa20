/*
 * Stand-in for the environment control transmitters (infrared and radio senders on a serial port or the
 * network) and the accessories they reach. There are none here: a transmitter "connects" when one of its
 * type is enabled in the settings or the command gives its address, and each command it is told to send
 * is recorded (with how long it was held) instead of being sent. A command without a code sends nothing.
 * No remote control can be pointed at it, so learning hears no signal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings.EnvironmentControl;
using SyreVan.Grids.Storage.PlugIns.EnvironmentControl;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl;

public class TransmitterFactory : ITransmitterFactory
{
	/// <summary>A command a transmitter sent: to which transmitter and address, and how long it was held (zero for a press).</summary>
	public record Transmission(TransmitterType Type, string Address, Command Command, TimeSpan HeldFor);

	/// <summary>What the transmitters sent, in order.</summary>
	public List<Transmission> Transmissions { get; } = new List<Transmission>();

	public ITransmitter Create(TransmitterType type, string ipdaddress, string port, TransmittersSettings settings)
	{
		var configured = settings?.Any(t => t.TransmitterType == type && t.IsEnabled) == true;
		if (type == TransmitterType.None || (!configured && string.IsNullOrEmpty(ipdaddress) && string.IsNullOrEmpty(port)))
			return null;
		return new Transmitter(this, type, string.IsNullOrEmpty(ipdaddress) ? port : ipdaddress);
	}

	private class Transmitter : ITransmitter
	{
		private readonly TransmitterFactory _factory;
		private readonly TransmitterType _type;
		private readonly string _address;

		public Transmitter(TransmitterFactory factory, TransmitterType type, string address)
		{
			_factory = factory;
			_type = type;
			_address = address;
		}

		public string MissingCodeMessage => StringTranslator.T("This command has no code to send.", "Environment Control");

		public bool SinglePress(CommandExecutionContext context) => Send(context.Command, TimeSpan.Zero);

		public bool HoldDown(CommandExecutionContext context, TimeSpan duration) => Send(context.Command, duration);

		public string Learn(CancellationToken cancellationToken, IProgress<LearnProgress> progress)
		{
			progress?.Report(LearnProgress.NoResponseWhilstLearning);
			return null;
		}

		private bool Send(Command command, TimeSpan heldFor)
		{
			if (command.CommandDefinition is TransmitterCommandDefinitionBase definition && !definition.IsConfigured(command))
				return false;
			lock (_factory.Transmissions)
			{
				_factory.Transmissions.Add(new Transmission(_type, _address, command, heldFor));
			}
			Logger.Instance.Info($"{_type} transmitter at '{_address}' sent {command.CommandDefinition.ID}" + (heldFor > TimeSpan.Zero ? $" held for {heldFor}" : string.Empty));
			return true;
		}

		public void Dispose()
		{
		}
	}
}

/*
 * Base for handlers of unsolicited lines: Process hands the shared command list, the command
 * string given at construction and ProcessInternal to ResponseAction.HandleCommand, and returns
 * its result.
 */
using System.Collections.Generic;

using SyreVan.GridPhone.Framework;

namespace SyreVan.GridPhone.HandsFree
{
	public abstract class ATCommandHandlerBase
	{
		private readonly string _atCommand;

		protected ATCommandHandlerBase( string atCommand )
		{
			_atCommand = atCommand;
		}

		internal bool Process( IBluetoothStream stream, List<ATCommand> commandsToProcess ) =>
			ResponseAction.HandleCommand( commandsToProcess, _atCommand, ProcessInternal );

		protected abstract void ProcessInternal( string response );
	}
}

/*
 * A response step that also accepts an ERROR line: HandleResponse first tries ErrorResponse with
 * no handler, and only falls back to the base match for the expected command when that finds
 * nothing.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.GridPhone.HandsFree
{
	public class ErrorResponseAction : ResponseAction
	{
		public ErrorResponseAction( string command, Action<string> responseHandler = null, Func<bool> canExecute = null )
			: base( command, responseHandler, canExecute )
		{ }


		public override bool HandleResponse( List<ATCommand> commandsToProcess )
		{
			bool errorHandled = HandleCommand( commandsToProcess, HandsFreeProtocol.ErrorResponse, null );

			return ( errorHandled || base.HandleResponse( commandsToProcess ) );
		}
	}
}

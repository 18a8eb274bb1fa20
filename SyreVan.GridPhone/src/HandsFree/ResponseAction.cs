/*
 * Matches one expected reply among the received AT lines, hands the matched line to an optional
 * handler and removes it from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.HandsFree
{
    public class ResponseAction : ProcedureActionBase
    {
        public Action<string> ResponseHandler { get; }

        public ResponseAction(string command, Action<string> responseHandler = null, Func<bool> canExecute = null)
            : base(command, canExecute)
        {
            this.ResponseHandler = responseHandler;
        }

        
        public virtual bool HandleResponse(List<ATCommand> commandsToProcess)
        {
            return HandleCommand(commandsToProcess, this.Command, this.ResponseHandler);
        }

        public static bool HandleCommand(List<ATCommand> commandsToProcess, string command, Action<string> handler)
        {
            // Matching is by substring and takes the first hit, so a list holding "+CIND: 1,0"
            // satisfies a "+CIND" step. With no hit the list is left untouched and false is
            // returned.
            var ourResponse = commandsToProcess
                .FirstOrDefault(c => c.Command.Contains(command));

            if (ourResponse != null)
            {
                Logger.Instance.Trace("Handling ATCommand: " + ourResponse.Command);

                handler?.Invoke(ourResponse.Command);

                // Removing the line keeps a later step from consuming the same reply.
                commandsToProcess.Remove(ourResponse);
                return true;
            }

            return false;
        }
    }
}

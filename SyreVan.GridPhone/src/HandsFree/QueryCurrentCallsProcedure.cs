/*
 * Queries the phone's current calls, optionally reporting the caller's number from the +CLCC line
 * before awaiting the final OK.
 */
using System;

namespace SyreVan.GridPhone.HandsFree
{
    public class QueryCurrentCallsProcedure : ProcedureBase
    {
        /// <summary>
        /// Replaces the type name returned by ToString, which also names the procedure in the
        /// parse-failure log below.
        /// </summary>
        private readonly string _nameOverride;

        // The +CLCC line is awaited only when a caller wants the number: an idle phone sends just OK.
        public QueryCurrentCallsProcedure(Action<string> incomingCallNotification, string nameOverride = null)
        {
            _nameOverride = nameOverride;
            AddSendCommand(HandsFreeProtocol.QueryCurrentCallsCmd);
            AddResponse(HandsFreeProtocol.CurrentCallsResponse, r => HandleCallsResponse(r, incomingCallNotification), () => incomingCallNotification != null);
            AddResponse(HandsFreeProtocol.OkResponse);
        }
        
        public override string ToString()
        {
            return _nameOverride ?? base.ToString();
        }

        private void HandleCallsResponse(string response, Action<string> incomingCallNotification)
        {
            // A null or blank parse result is logged as an error together with the raw line, and
            // the callback is not invoked.
            var number = HandsFreeProtocol.TryParseNumberFromCLCCResponse(response);
            if (!string.IsNullOrWhiteSpace(number))
            {
                incomingCallNotification(number);
            }
            else
            {
                Logger.Instance.Error(ToString() + " failed to parse number from \"" + response + "\"");
            }
        }
    }
}

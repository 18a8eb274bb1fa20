using System;

namespace SyreVan.GridPhone.HandsFree
{
    public class QueryCurrentCallsProcedure : ProcedureBase
    {
        private readonly string _nameOverride;
        
        public override string ToString()
        {
            return _nameOverride ?? base.ToString();
        }

        private void HandleCallsResponse(string response, Action<string> incomingCallNotification)
        {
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

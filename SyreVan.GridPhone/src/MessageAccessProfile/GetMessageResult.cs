/*
 * Pairs a success flag with a sequence of SMS messages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.MessageAccessProfile
{
    public class GetMessageResult
    {
        public bool Success { get; }
        public IEnumerable<SmsMessage> Messages { get; }

        internal GetMessageResult(IEnumerable<SmsMessage> messages, bool success = true)
        {
            Success = success;
            Messages = messages;
        }
        
        /// <summary>
        /// This shared instance holds an empty sequence, so callers reading Messages on it get no
        /// items rather than null; TaskFailed wraps it in an already completed task.
        /// </summary>
        internal static GetMessageResult Failed { get; } = new (Enumerable.Empty<SmsMessage>(), false);
        internal static Task<GetMessageResult> TaskFailed { get; } = Task.FromResult(Failed);
    }
}

/*
 * Pairs an AT command string with its creation time and a deadline two seconds after creation,
 * both read from Framework.TimerService; HasExpired hands that deadline to
 * TimerService.IsTimedOut, and ToString yields the raw command.
 */
using System;

namespace SyreVan.GridPhone.HandsFree
{
    public class ATCommand
    {
        public readonly DateTime _timeStamp;
        private static readonly TimeSpan DefaultTimeoutTime = TimeSpan.FromSeconds(2);

        public readonly DateTime _createdTime;

        public string Command { get; }

        public bool HasExpired =>
            Framework.TimerService.IsTimedOut(_timeStamp);

        public override string ToString()
        {
            return Command;
        }

        public ATCommand(string command)
        {
            Command = command;
            _timeStamp = Framework.TimerService.Now.Add(DefaultTimeoutTime);
            _createdTime = Framework.TimerService.Now;
        }
    }
}

/*
 * Basic procedure steps that carry a command string and an optional predicate; SendCommandAction
 * is the step that sends that command.
 */
using System;

namespace SyreVan.GridPhone.HandsFree
{
    public class ProcedureActionBase : IProcedureAction
    {
        private readonly Func<bool> _canExecute;

        public bool CanExecute()
        {
            // A missing predicate means the step can always run.
            return ( _canExecute?.Invoke() ) ?? true;
        }

        public string Command { get; }

        public ProcedureActionBase( string command, Func<bool> canExecute )
        {
            Command = command;
            _canExecute = canExecute;
        }
    }

    public class SendCommandAction : ProcedureActionBase
    {
        public SendCommandAction( string command, Func<bool> canExecute = null )
            : base( command, canExecute )
        {
        }
    }
}

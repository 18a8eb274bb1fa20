/*
 * Runs an AT-command exchange as a queue of send and response steps that subclass constructors
 * build in order. The owner calls Process repeatedly with the stream and the list of lines
 * received so far, and each call settles at most the step at the head. Status reports Finished
 * once the queue is empty, or TimedOut when no step has completed within the timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyreVan.GridPhone.Framework;
using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.HandsFree
{
    public abstract class ProcedureBase
    {
        private static readonly TimeSpan DefaultProcedureTimeout = TimeSpan.FromSeconds(5);

        private readonly Queue<IProcedureAction> _actions = new Queue<IProcedureAction>();
        private readonly TimeSpan _timeoutTime;
        private DateTime _timeoutTimestamp;

        protected ProcedureBase(TimeSpan? timeoutTime = null)
        {
            // The deadline is set at construction, so the clock starts before the first Process
            // call.
            _timeoutTime = timeoutTime ?? DefaultProcedureTimeout;
            _timeoutTimestamp = TimerService.Now + _timeoutTime;
        }

        /// <summary>
        /// The condition, when given, is checked only when this step reaches the head of the queue,
        /// so it can depend on replies parsed by earlier steps.
        /// </summary>
        protected void AddSendCommand(string command, Func<bool> condition = null)
        {
            _actions.Enqueue(new SendCommandAction(command, condition));
        }

        protected void AddResponse(string command, Action<string> handleResponse = null, Func<bool> condition = null)
        {
            AddResponse(new ResponseAction(command, handleResponse, condition));
        }
        
        protected void AddResponse(ResponseAction response)
        {
            _actions.Enqueue(response);
        }
        
        /// <summary>
        /// Returns true when the head step was consumed (sent, matched or skipped). Returns false
        /// while a response step is still waiting for its line; that step stays at the head.
        /// Calling it after the queue has emptied throws.
        /// </summary>
        public bool Process(IBluetoothStream stream, List<ATCommand> commandsToProcess)
        {
            if (!_actions.Any())
                throw new InvalidOperationException("Attempted to process " + GetType().Name + " that has already completed");

            // A step whose condition is false is dropped without sending or waiting, as the codec
            // steps in ServiceLevelConnectionProcedure are when the phone lacks codec negotiation.
            if (!_actions.Peek().CanExecute())
            {
                OnProcessAction();
                return true;
            }

            switch (_actions.Peek())
            {
                case SendCommandAction sendAction:
                    Logger.Instance.Trace("Sending ATCommand: " + sendAction.Command);
                    // Each command is terminated by a carriage return before it is written.
                    var bytes = System.Text.Encoding.UTF8.GetBytes(sendAction.Command + "\r");
                    stream.Write(bytes);

                    OnProcessAction();
                    break;

                case ResponseAction reponseAction:
                    if (!reponseAction.HandleResponse(commandsToProcess))
                    {
                        return false;
                    }

                    OnProcessAction();
                    break;
            }

            return true;
        }

        public ATCommandHandlerStatus Status
        {
            get
            {
                // An empty queue counts as Finished even when the deadline has already passed.
                if (!_actions.Any())
                    return ATCommandHandlerStatus.Finished;

                if (TimerService.IsTimedOut(_timeoutTimestamp))
                    return ATCommandHandlerStatus.TimedOut;

                return ATCommandHandlerStatus.Running;
            }
        }

        /// <summary>
        /// True for both Finished and TimedOut.
        /// </summary>
        public bool HasFinished => Status != ATCommandHandlerStatus.Running;

        private void OnProcessAction()
        {
            // The deadline restarts after every step, so the timeout limits the gap between steps
            // rather than the whole procedure: with the 5 s default, ten steps of 4 s each never
            // time out.
            _timeoutTimestamp = TimerService.Now + _timeoutTime;
            _actions.Dequeue();
        }

        public override string ToString()
        {
            return this.GetType().Name;
        }
    }
}

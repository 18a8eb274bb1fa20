/*
 * Keys that link indicator state to commands. IndicatorStateKey defines Matches and a Group.
 * CommandDefinitionIndicatorStateKey<T> matches commands with the same definition instance and, if
 * given an extractor, an equal parameter. CommandIndicatorStateKey matches one Command instance.
 * An IndicatorCommandDefinition converts implicitly to a key matching every command of that
 * definition, and Equals and GetHashCode are overridden so keys can be compared.
 */
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Storage.Grid3.Common;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Commands
{
    public abstract class IndicatorStateKey : IIndicatorStateKey
    {
        public object Group { get; protected set; }

        public abstract IndicatorCommandDefinition CommandDefinition { get; }

        public abstract bool Matches(Command command);

        /// <summary>
        /// The resulting key has no extractor, so it matches every command of the definition.
        /// </summary>
        public static implicit operator IndicatorStateKey(IndicatorCommandDefinition commandDefinition)
        {
            return new CommandDefinitionIndicatorStateKey(commandDefinition);
        }
    }

    public class CommandDefinitionIndicatorStateKey : CommandDefinitionIndicatorStateKey<object>
    {
        public CommandDefinitionIndicatorStateKey(IndicatorCommandDefinition commandDefinition) : base(commandDefinition, null, null, null)
        {
        }
    }

    public class CommandDefinitionIndicatorStateKey<T> : IndicatorStateKey
    {
        private readonly IndicatorCommandDefinition _commandDefinition;
        private readonly Func<Command, T> _getParameter;
        private readonly T _parameter;

        public override IndicatorCommandDefinition CommandDefinition => _commandDefinition;

        public CommandDefinitionIndicatorStateKey(IndicatorCommandDefinition commandDefinition, Func<Command, T> getParameter, T parameter, object group = null)
        {
            _commandDefinition = commandDefinition;
            _getParameter = getParameter;
            _parameter = parameter;
            // Group falls back to the definition's IndicatorGroup and then to the definition
            // itself. This needs _commandDefinition assigned first, because CommandDefinition
            // reads it.
            Group = group ?? (object)CommandDefinition.IndicatorGroup ?? commandDefinition;
        }

        public override bool Matches(Command command)
        {
            // The definition is compared by reference. The parameter is compared only when an
            // extractor was given.
            return ReferenceEquals(command.CommandDefinition, _commandDefinition)
                && (_getParameter == null || AreParametersEqual(_parameter, _getParameter(command)));
        }

        protected bool Equals(CommandDefinitionIndicatorStateKey<T> other)
        {
            // Ignores the extractor and Group, so keys with the same definition and parameter are
            // equal even if they extract differently.
            return Equals(_commandDefinition, other._commandDefinition) && AreParametersEqual(_parameter, other._parameter);
        }

        private bool AreParametersEqual(T a, T b)
        {
            // Two null parameters count as equal. Otherwise the first parameter's Equals decides.
            return a != null ? a.Equals(b) : b == null;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type must match, so a CommandDefinitionIndicatorStateKey never equals a
            // CommandDefinitionIndicatorStateKey<object> with the same fields.
            if (obj.GetType() != GetType()) return false;
            return Equals((CommandDefinitionIndicatorStateKey<T>)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the parameter alone when it is set, otherwise the definition. This stays
                // consistent with Equals, since equal keys share both.
                if (_parameter != null)
                {
                    return _parameter.GetHashCode();
                }

                return _commandDefinition != null ? _commandDefinition.GetHashCode() : 0;
            }
        }

        public override string ToString()
        {
            return _parameter == null ? _commandDefinition.GetType().Name : _parameter.ToString();
        }
    }

    public class CommandIndicatorStateKey : IndicatorStateKey
    {
        internal Command Command { get; }

        /// <summary>
        /// The cast throws if the command's definition is not an IndicatorCommandDefinition. The
        /// constructor triggers it only when no group is passed.
        /// </summary>
        public override IndicatorCommandDefinition CommandDefinition => (IndicatorCommandDefinition)Command.CommandDefinition;

        public CommandIndicatorStateKey(Command command, object group = null)
        {
            Command = command;
            Group = group ?? CommandDefinition;
        }

        public override bool Matches(Command command)
        {
            // Matches by instance, while Equals uses Command.Equals.
            return ReferenceEquals(Command, command);
        }

        protected bool Equals(CommandIndicatorStateKey other)
        {
            return Equals(Command, other.Command);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CommandIndicatorStateKey)obj);
        }

        public override int GetHashCode()
        {
            return Command != null ? Command.GetHashCode() : 0;
        }
    }
}

/*
 * Abstract base for commands that write one character chosen from a per-language set. It stores
 * the choice as a string under a single parameter key. Subclasses supply the character set through
 * GetCharacters, and the parameter's default is taken from it.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public abstract class InsertCharacterCommandDefinition : CommandDefinition
    {
        private const string CharacterParameterKey = "letter";
        /// <summary>
        /// Subclasses return the available characters in display order. ParameterDefinitions calls
        /// this with a null language, and the result must contain at least one character.
        /// </summary>
        public abstract IEnumerable<char> GetCharacters(string language);
        /// <summary>
        /// The key is shared by every subclass, so the chosen character is always read and written
        /// through these two helpers.
        /// </summary>
        public static string GetCharacter(ParameterDictionary parameters)
        {
            return (string)parameters[CharacterParameterKey].Value;
        }
        public static void SetCharacter(ParameterDictionary parameters, string value)
        {
            parameters[CharacterParameterKey].Value = value;
        }
        public override CommandCategory Category
        {
            get { return CommandCategories.WorkspaceActions; }
        }
        public override bool IsValidAutoRepeatCommand
        {
            get
            {
                return true;
            }
        }
        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                // The default is the first character of the null-language set converted to a
                // string. For example, the number command's "1234567890" gives "1". An empty set
                // would make First throw InvalidOperationException.
                yield return new StringParameterDefinition(CharacterParameterKey, GetCharacters(null).First().ToString());
            }
        }
        protected InsertCharacterCommandDefinition()
        {

        }
    }
}

using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// The definition for the Email Reply command.
    /// </summary>
    public class ReplyCommandDefinition : EmailCommandDefinitionBase
    {
        #region Singleton

        private static ReplyCommandDefinition _instance;

        /// <summary>
        /// Gets the singleton instance of the <see cref="ReplyCommandDefinition"/>.
        /// </summary>
        public static ReplyCommandDefinition Instance
        {
            get
            {
                return _instance ??= new ReplyCommandDefinition();
            }
        }

        #endregion

        #region Constructors

        private ReplyCommandDefinition()
        {
        }

        #endregion

        #region Parameter keys
        /// <summary>
        /// Gets a string constant that represents the key of the parameter that represents the type of reply.
        /// </summary>
        private const string ReplyTypeParameterKey = "replytype";

        #endregion

        #region Methods
        /// <summary>
        /// Gets the reply type parameter of reply commands.
        /// </summary>
        /// <param name="parameters">A collection of parameter values for a command.</param>
        /// <returns>The reply type parameter of reply commands.</returns>
        public static EmailReplyType GetReplyType(ParameterDictionary parameters)
        {
            return (EmailReplyType)parameters[ReplyTypeParameterKey].Value;
        }

        /// <summary>
        /// Sets the reply type parameter of reply commands.
        /// </summary>
        /// <param name="parameters">A collection of parameter values for a command.</param>
        /// <param name="value">The new reply type of reply commands.</param>
        public static void SetReplyType(ParameterDictionary parameters, EmailReplyType value)
        {
            parameters[ReplyTypeParameterKey].Value = value;
        }
        #endregion


        #region Properties

        /// <summary>
        /// Gets the unique identifier for the command.
        /// </summary>
        public override string ID
        {
            get { return "Email.Reply"; }
        }

        /// <summary>
        /// Gets the display name for the command.
        /// </summary>
        public override string DisplayName
        {
            get { return StringTranslator.T("Reply", "Email"); }
        }

        /// <summary>
        /// Gets the short description for the command.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return StringTranslator.T("Reply to an email.", "Email"); }
        }

        /// <summary>
        /// Gets the long description for the command.
        /// </summary>
        public override string DisplayDescription
        {
            get
            {
                return StringTranslator.T(
                    "Set the recipient of the message being composed in the email writing area to the sender(s) of the message selected in the Email cell.\n\n",
                    "Email");
            }
        }

        /// <summary>
        /// Gets the relative order that the command should appear in a list of the commands.
        /// </summary>
        public override int SortIndex
        {
            get { return 6; }
        }

        /// <summary>
        /// Gets a collection of parameter definitions for the command.
        /// </summary>
        public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
        {
            get
            {
                yield return new EnumParameterDefinition<EmailReplyType>(ReplyTypeParameterKey, EmailReplyType.All);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gets a sequence of names of embedded resources representing symbol image files that represent this command.
        /// </summary>
        /// <returns>A sequence of symbol resource names.</returns>
        /// <remarks>Symbol resource names are in the format "mylibrary:Subfolder.Image".</remarks>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "reply-2.wmf";
            yield return "reply-all.wmf";
        }


        #endregion
    }
}

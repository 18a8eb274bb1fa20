/*
 * An exception carrying a Grid3ErrorCode, whose message is built from that code's text returned by
 * GetTranslation and formatted with the caller's arguments.
 */
using System;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage
{

    public class Grid3Exception : Exception
    {
        /// <summary>    
        /// Gets the reason for this Grid3 exception, the type of a Grid3 exception. If you want to get the
        /// string reason, call ErrorCode.ToString();
        /// </summary>
        public Grid3ErrorCode ErrorCode { get; private set; }

        public Grid3Exception(Exception innerException, Grid3ErrorCode errorCode, params object[] args)
            : base(FormatMessage(errorCode, args), innerException)
        {
            ErrorCode = errorCode;
        }

        public Grid3Exception(Grid3ErrorCode errorCode, params object[] args)
            : base(FormatMessage(errorCode, args))
        {
            ErrorCode = errorCode;
        }

        private static string FormatMessage(Grid3ErrorCode errorCode, object[] args)
        {
            // The text is a composite format string, so its placeholders must match args; a
            // placeholder with no matching argument makes string.Format throw FormatException
            // while the exception is being constructed.
            return string.Format(errorCode.GetTranslation(), args);
        }

        public override string ToString()
        {
            // Puts the enum name of the code ahead of the base text.
            return "Error code: " + ErrorCode.ToString() + ". " + base.ToString();
        }
    }
}

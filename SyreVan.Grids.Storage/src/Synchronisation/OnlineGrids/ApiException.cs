/*
 * Turns an XML error element from the online-grids API into an exception that carries a parsed
 * error code plus user and system messages. GetMessage picks the base Message, and ToString puts
 * the system message ahead of the standard exception text.
 */
using System;
using System.Xml.Linq;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
	public class ApiException : Exception
	{
		public ApiErrorCode ErrorCode { get; private set; }
		public string UserErrorMessage { get; private set; }
		public string SystemErrorMessage { get; private set; }

		public ApiException(XElement error) : base (GetMessage(error))
		{
			ErrorCode = GetErrorCode(error);
			UserErrorMessage = error.Element("UserErrorMessage").Value;
			SystemErrorMessage = error.Element("SystemErrorMessage").Value;
		}

		/// <summary>
		/// For UnknownSystemError and ValidationFailed, the server's own UserErrorMessage becomes
		/// the message. Every other code shows its enum translation instead.
		/// </summary>
		private static string GetMessage(XElement error)
		{
			ApiErrorCode errorCode = GetErrorCode(error);
			switch (errorCode)
			{
				case ApiErrorCode.UnknownSystemError:
				case ApiErrorCode.ValidationFailed:
					return error.Element("UserErrorMessage").Value;
			}
			return EnumTranslator.GetTranslation(errorCode);
		}

		private static ApiErrorCode GetErrorCode(XElement error)
		{
			// An unrecognised code text falls back to UnknownSystemError, so the server's user
			// message is shown for it.
			if (!Enum.TryParse(error.Element("ErrorCode").Value, out ApiErrorCode eCode))
			{
				return ApiErrorCode.UnknownSystemError;
			}
			return eCode;
		}

		public override string ToString()
		{
			return "SystemErrorMessage: " + SystemErrorMessage + Environment.NewLine + base.ToString();
		}
	}
}

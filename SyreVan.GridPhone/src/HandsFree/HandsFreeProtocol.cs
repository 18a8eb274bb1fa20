/*
 * Collects the hands-free AT vocabulary: fixed command strings, builders for commands with
 * arguments, and the prefixes of replies and unsolicited lines. It also holds regex parsers that
 * pull values out of those lines, and builds the SDP record that advertises this side as a
 * hands-free device. Parsers report failure by returning null, an empty result or false, and the
 * enum parsers also log an error.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using InTheHand.Net.Bluetooth;

using SyreVan.GridPhone.Utils;

namespace SyreVan.GridPhone.HandsFree
{
    public static class HandsFreeProtocol
    {
		#region AT Command Strings
		public const string AnswerCallCmd = "ATA";
        public const string EndCallCmd = "AT+CHUP"; //GAP+HF doc suggests using this instead of ATH
        public const string EndCallLegacyCmd = "ATH";
        public const string QueryCurrentCallsCmd = "AT+CLCC";
		public const string StartCodecConnectionCmd = "AT+BCC";
        public const string EnableResultCodeCMEERROR = "AT+CMEE=1";
        public const string TestSupportedIndicatorsCmd = "AT+CIND=?";
        public const string ReadSupportedIndicatorsCmd = "AT+CIND?";
        public const string RequestSupportedPhonebooksCmd = "AT+CPBS=?";
        public const string RequestPhonebookParametersCmd = "AT+CPBR=?";
        public const string EnableCallWaitingNotificationCmd = "AT+CCWA=1";
        public const string EnableIndicatorStatusUpdateCmd = "AT+CMER=3,0,0,1";
        public const string DisableIndicatorStatusUpdateCmd = "AT+CMER=3,0,0,0";
        public const string EnableCallingLineIdentificationNotificationCmd = "AT+CLIP=1";

        /// <summary>
        /// The feature flags are sent as their decimal integer value, e.g. a value of 20 gives
        /// "AT+BRSF=20".
        /// </summary>
        public static string CreateSendAndRequestCmd( HandsFreeFeatures supportedFeatures )
        {
            return $"AT+BRSF={(int)supportedFeatures}";
        }

        public static string CreateStartPhoneCallCmd( string number )
        {
            // A number "0123" gives "ATD0123;"; the trailing semicolon marks a voice call under
            // the AT dialing convention.
            return "ATD" + number + ";";
        }

        #region AT Commands

        public static string CreateCodecNegotiationCmd( params CodecType[] codecs )
        {
            // Codecs are listed by their integer values, e.g. values 1 and 2 give "AT+BAC=1,2",
            // and no codecs gives "AT+BAC=".
            return "AT+BAC=" + string.Join( ",", codecs.Select( c => ( (int)c ) ) );
        }

        public static string CreateCodecSelectionCmd( CodecType codec )
        {
            return $"AT+BCS={(int)codec}";
        }

        public static string CreateSetPhonebookCmd( string phonebookId )
        {
            return "AT+CPBS=" + phonebookId;
        }

        public static string CreateGetPhonebookEntriesCmd( int min, int max )
        {
            // Requests an entry range, e.g. 1 and 100 give "AT+CPBR=1,100".
            return $"AT+CPBR={min},{max}";
        }
        #endregion AT Commands

        #region Unsolicited Response Strings
        public const string OkResponse = "OK";
        public const string SupportedFeaturesResponse = "+BRSF";
        public const string SupportedIndicatorResponse = "+CIND";
        public const string SupportedPhonebooksResponse = "+CPBS";
        /// <summary>
        /// Parameter lines and entry lines share the +CPBR prefix, so prefix matching alone can't
        /// tell them apart.
        /// </summary>
        public const string PhonebookParametersResponse = "+CPBR";
        public const string PhonebookEntryResponse = "+CPBR";
		public const string BluetoothCodecSelectionResponse = "+BCS";
        public const string IndicatorStatusChangedResponse = "+CIEV";
        public const string CurrentCallsResponse = "+CLCC";
		public const string CallIncomingResponse = "+CLIP";
        public const string ErrorResponse = "ERROR"; // a plain ERROR, and the one in "+CME ERROR: n"
		#endregion

		#region Regular expression patterns
		/// <summary>
		/// Matches each ("name",(a,b)) or ("name",(a-b)) group that has a lowercase name and
		/// single-digit bounds, and captures the name.
		/// </summary>
		const string CIND_RegularExpression = "\\(\"(?<indicator>[a-z]+)\",\\(\\d[,|-]\\d\\)\\)";
        /// <summary>
        /// Index and value are one digit each, e.g. "+CIEV: 3,1".
        /// </summary>
        const string CIEV_RegularExpression = "\\+CIEV: *(?<indicator>\\d),(?<value>\\d)";
        const string BRSF_RegularExpression = "\\+BRSF: *(?<value>\\d+)";
        const string BCS_RegularExpression = "\\+BCS: *(?<value>\\d)";
        /// <summary>
        /// Captures the first quoted string lazily, so +CLIP: "0123",129 yields 0123.
        /// </summary>
        const string CLIP_RegularExpression = "\\+CLIP: *\\\"(?<number>.+?)\\\"";
        const string CMEERROR_RegularExpression = "\\+CME ERROR: *(?<value>\\d+)";
        const string CPBS_RegularExpression = "\\+CPBS: *\\((?<value>.*)\\)";
        const string CPBR_RegularExpression = "\\+CPBR: *\\((?<entries>.*)\\)";
        /// <summary>
        /// Skips five comma-separated word fields and captures the quoted number, e.g. +CLCC:
        /// 1,1,4,0,0,"0123",129 gives 0123.
        /// </summary>
        const string CLCC_RegularExpression = "\\+CLCC: *\\w*,\\w*,\\w*,\\w*,\\w*,\\\"(?<number>.+?)\\\"";
        #endregion

        /// <summary>
        /// Unknown names are logged and return null.
        /// </summary>
        public static IndicatorType? ToIndicatorType( string indicator )
        {
            switch( indicator )
            {
                case "call":
                    return IndicatorType.Call;

                case "callsetup":
                    return IndicatorType.CallSetup;

                case "service":
                    return IndicatorType.Service;

                case "signal":
                    return IndicatorType.Signal;

                case "roam":
                    return IndicatorType.Roam;

                case "battchg":
                    return IndicatorType.Battchg;

                case "callheld":
                    return IndicatorType.Callheld;

                default:
                    Logger.Instance.Error( "HandsFreeProtocol: Unknown indicator type " + indicator );
                    return null;
            }
        }

        public static bool TryParseCIEVResponse( string response, out int indicatorIndex, out int value )
        {
            // The groups are read even when the match fails. Their values are then empty, TryParse
            // fails and the outputs are 0, so only a successful match with both numbers returns
            // true. For example, +CIEV: 2,1 gives index 2 and value 1.
            Match match = Regex.Match( response, CIEV_RegularExpression );
            bool valueParsed = int.TryParse( match.Groups[ "value" ]?.Value, out value );
            bool indexParsed = int.TryParse( match.Groups[ "indicator" ]?.Value, out indicatorIndex );

            return ( match.Success && valueParsed && indexParsed );
		}

        public static IEnumerable<string> TryParseCPBSResponse( string response )
        {
            // Takes the text inside the parentheses, splits it on commas and strips the quotes,
            // e.g. +CPBS: ("ME","SM") gives ME and SM. No match gives an empty sequence.
            return CPBS_RegularExpression.RegexMatchOrNull( response )?.GetGroupValue( "value" )?.Split( ',' )
                .Select( s => s.Trim( '\"' ) ).ToList() ?? Enumerable.Empty<string>();
        }

       public static bool TryParseCPBRResponse( string response, out int minEntries, out int maxEntries )
       {
            // Outputs start at 0. +CPBR: (1-200) gives 1 and 200, while a missing match, or
            // anything other than exactly two dash-separated numbers, returns false.
            minEntries = maxEntries = 0;
            string[] values = CPBR_RegularExpression.RegexMatchOrNull( response )?.GetGroupValue( "entries" )?.Split('-');

            return ( values != null && values.Length == 2 && int.TryParse( values[ 0 ], out minEntries ) && int.TryParse( values[ 1 ], out maxEntries ) );
        }

        public static AudioGatewayFeatures? TryParseBRSFResponse( string response )
        {
            return TryParseEnum<AudioGatewayFeatures>( response, BRSF_RegularExpression );
		}

		public static CodecType? TryParseBCSResponse( string response )
		{
			return TryParseEnum<CodecType>( response, BCS_RegularExpression );
		}

        public static HandsFreeError? TryParseCMEErrorResponse( string response )
        {
            return TryParseEnum<HandsFreeError>( response, CMEERROR_RegularExpression );
        }

        public static string[] TryParseCINDMapResponse( string response )
        {
            // Returns indicator names in the order they appear, so an index into the array is the
            // indicator's position in the +CIND list.
            return Regex.Matches( response, CIND_RegularExpression ).OfType<Match>().Select( m => m.Groups[ "indicator" ].Value ).ToArray();
        }

        public static int[] TryParseCINDValuesResponse( string response )
        {
            // Every single digit becomes one element, e.g. +CIND: 0,1,5 gives [0,1,5].
            return Regex.Matches( response, @"\d" ).OfType<Match>().Select( m => int.Parse( m.Value ) ).ToArray();
        }

        public static string TryParseCLIPResponse( string response )
        {
            Match match = Regex.Match( response, CLIP_RegularExpression );
            return match.GetGroupValue( "number" );
        }

        public static string TryParseNumberFromCLCCResponse( string response )
        {
            Match match = Regex.Match( response, CLCC_RegularExpression );
            return match.GetGroupValue( "number" );
        }

        /// <summary>
        /// The captured number is cast to T through object without checking it against T's defined
        /// values. No match, or a non-numeric value, logs an error and returns null.
        /// </summary>
        private static T? TryParseEnum<T>( string response, string regexPattern ) where T : struct
        {
            Match match = Regex.Match( response, regexPattern );
            if( match.Success && int.TryParse( match.Groups[ "value" ]?.Value, out int intValue ) )
            {
                return (T)(object)intValue;
            }

            Logger.Instance.Error( $"Error parsing {typeof( T )} values from response={response}" );
            return null;
        }
        #endregion

        #region InTheHand SDP Extensions
		public const ServiceAttributeId SupportedDataStoresListAttribute = (ServiceAttributeId)0x0301;
		public const ServiceAttributeId SupportedFeaturesAttribute = (ServiceAttributeId)0x0311;

		/// <summary>
		/// Builds an SDP record listing the Handsfree and GenericAudio service classes over RFCOMM.
		/// It adds a Handsfree profile descriptor, the service name, and a UInt16
		/// supported-features attribute set to ECAndNR.
		/// </summary>
		public static ServiceRecord CreateHandsFreeProfileDriverServiceRecord()
		{
			var builder = new ServiceRecordBuilder();
			builder.AddServiceClass( BluetoothService.Handsfree );
			builder.AddServiceClass( BluetoothService.GenericAudio );
			builder.ProtocolType = BluetoothProtocolDescriptorType.Rfcomm;
			builder.AddBluetoothProfileDescriptor( BluetoothService.Handsfree, 1, 7 );// The version number of the profile. Version 1.5 is represented as 0x0105. - HandsfreeSpec_1.6.pdf
			builder.ServiceName = "HfpDriver";

			SDPSupportedFeatures sdpFeatures = SDPSupportedFeatures.ECAndNR;
			builder.AddCustomAttribute( SupportedFeaturesAttribute, ElementType.UInt16, sdpFeatures );
			return builder.ServiceRecord;
		}
		#endregion
    }
}

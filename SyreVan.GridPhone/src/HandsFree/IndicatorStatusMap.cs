/*
 * Tracks the phone's hands-free indicator values in the order the phone listed them, and turns
 * them into a PhoneState. The constructor builds the map from parallel name and value arrays and
 * reports the initial state through the callback. Each +CIEV response handled in ProcessInternal
 * overwrites one entry by its 1-based position and reports the state again. State is derived on
 * each read: an ongoing call wins, and otherwise the call-setup value picks the state.
 */
using System;
using System.Collections.Specialized;

namespace SyreVan.GridPhone.HandsFree
{
	public class IndicatorStatusMap : ATCommandHandlerBase
	{
		readonly System.Collections.Specialized.OrderedDictionary _indicatorMap;
		readonly Action<PhoneState> _phoneStatusChangedCallback;

        public IndicatorStatusMap( string[] indicatorMap, int[] indicatorValues, Action<PhoneState> phoneStatusChangedCallback )
            : base( HandsFreeProtocol.IndicatorStatusChangedResponse ) //"+CIEV: 1, 2"
		{
            _indicatorMap = ConstructIndicatorMap( indicatorMap, indicatorValues );
            _phoneStatusChangedCallback = phoneStatusChangedCallback;
            _phoneStatusChangedCallback?.Invoke( State );
		}

		protected override void ProcessInternal( string command )
		{
            // Responses that fail to parse, or whose index falls outside 1 to Count, are dropped
            // without a callback. The int overload of the OrderedDictionary indexer is positional,
            // so index 3 overwrites the third indicator, whatever its key.
            if( HandsFreeProtocol.TryParseCIEVResponse( command, out int indicatorIndex, out int value )
                && ( indicatorIndex > 0 && indicatorIndex <= _indicatorMap.Count ) )
			{
                int indicatorMapIndex = indicatorIndex - 1;
                _indicatorMap[ indicatorMapIndex ] = value;
                _phoneStatusChangedCallback?.Invoke( State );
            }
        }

        private bool CallInProgress
        {
            get
            {
                if( !_indicatorMap.Contains( IndicatorType.Call ) )
                {
                    return false;
                }

                // Stored values are boxed ints, both from construction and from ProcessInternal,
                // so this unboxing cast holds.
                int value = (int)_indicatorMap[ IndicatorType.Call ];
                return value == 1;// 1 Call has ongoing call 0 Call has no ongoing call - HandsfreeSpec_1.6.pdf
            }
        }

        private CallSetup CallSetup
        {
            get
            {
                // When the phone listed no call-setup indicator, value 0 is used in its place.
                return (CallSetup)( ( _indicatorMap.Contains( IndicatorType.CallSetup ) ) ? _indicatorMap[ IndicatorType.CallSetup ] : 0 );
            }
        }

        public PhoneState State
        {
            get
            {
                if( CallInProgress )
                {
                    return PhoneState.OffHook;
                }

                switch( CallSetup )
                {
                    case CallSetup.None:
                        return PhoneState.OnHook;

                    case CallSetup.IncomingCall:
                        return PhoneState.IncomingCall;

                    case CallSetup.OutgoingCallDial:
                    case CallSetup.OutgoingCallRinging:
                        return PhoneState.OutgoingCall;

                    // Any call-setup number without a case above, such as one a phone sends beyond
                    // the listed ones, yields Disconnected.
                    default:
                        return PhoneState.Disconnected;
                }
            }
        }

        private static OrderedDictionary ConstructIndicatorMap( string[] indicatorMap, int[] indicatorValues )
        {
            var dictionary = new OrderedDictionary();
            // On mismatched lengths the map stays empty, so every later +CIEV index is rejected
            // and State comes only from the defaults for missing indicators.
            if( indicatorMap.Length != indicatorValues.Length )
            {
                Logger.Instance.Error( $"Failed to update indicator values: indicatorMap[{indicatorMap.Length}] and indicatorValues[{indicatorValues.Length}] differ in length" );
                return dictionary;
            }

            for( int i = 0; i < indicatorMap.Length; i++ )
            {
                IndicatorType? indicatorType = HandsFreeProtocol.ToIndicatorType( indicatorMap[ i ] );
                if( indicatorType == null )
                {
                    dictionary.Add( indicatorMap[ i ], indicatorValues[ i ] ); // kept by name, so +CIEV positions after it stay right
                    continue;
                }

                dictionary.Add( indicatorType.Value, indicatorValues[ i ] );
            }

            return dictionary;
        }
	}
}

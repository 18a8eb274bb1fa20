/*
 * Sets up the hands-free service level connection. It exchanges supported features, advertises
 * codecs if the phone allows it, and reads the indicator names and then their current values. It
 * then enables indicator event reporting, extended error codes, call waiting and caller
 * identification. The parsed indicators are kept for CreateIndicatorStatusMap, which works only
 * after every step has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.GridPhone.HandsFree
{
    public class ServiceLevelConnectionProcedure : ProcedureBase
    {
        private const HandsFreeFeatures OurSupportedFeatures =
            HandsFreeFeatures.EchoCancellingAndNoiseReduction |
            HandsFreeFeatures.CallingLineIdentification |
            HandsFreeFeatures.EnhancedCallStatus |
            HandsFreeFeatures.EnhancedCallControl |
            HandsFreeFeatures.CodecNegotiation |
            HandsFreeFeatures.eSCO_Settings;

        private static readonly string SupportedCodecs = HandsFreeProtocol.CreateCodecNegotiationCmd(CodecType.CVSD);

        private string[] _indicatorMap;
        private int[] _indicatorValues; 

        private void ParseSupportedFeatures(string repsonse)
        {
            // If the reply cannot be parsed, GetValueOrDefault leaves no feature flags set, which
            // also disables the codec steps.
            this.PhoneSupportedFeatures =
                HandsFreeProtocol.TryParseBRSFResponse(repsonse).GetValueOrDefault();
        }

        private void ParseIndicatorValues(string response)
        {
            _indicatorValues = HandsFreeProtocol.TryParseCINDValuesResponse(response);
        }

        private void ParseIndicators(string response)
        {
            _indicatorMap = HandsFreeProtocol.TryParseCINDMapResponse(response);
        }

        public AudioGatewayFeatures PhoneSupportedFeatures { get; private set; }

        public bool SupportsCodecNegotiation() => PhoneSupportedFeatures.HasFlag(AudioGatewayFeatures.CodecNegotiation);

        /// <summary>
        /// Allows 20 s between steps instead of the 5 s default.
        /// </summary>
        public ServiceLevelConnectionProcedure()
            : base(TimeSpan.FromSeconds(20))
        {
            AddSendCommand(HandsFreeProtocol.CreateSendAndRequestCmd(OurSupportedFeatures));
            AddResponse("+BRSF", ParseSupportedFeatures);
            AddResponse("OK");

            // Both codec steps are skipped unless the +BRSF reply announced codec negotiation. The
            // condition is evaluated when the step reaches the head, after ParseSupportedFeatures
            // has run.
            AddSendCommand(SupportedCodecs, SupportsCodecNegotiation);
            AddResponse("OK", null, SupportsCodecNegotiation);

            // Both +CIND queries use the same match text, so their order decides which parser
            // receives each reply: the name list first, then the values.
            AddSendCommand("AT+CIND=?");
            AddResponse("+CIND", ParseIndicators);
            AddResponse("OK");

            AddSendCommand("AT+CIND?");
            AddResponse("+CIND", ParseIndicatorValues);
            AddResponse("OK");

            AddSendCommand("AT+CMER=3,0,0,1");
            AddResponse("OK");

            AddSendCommand("AT+CMEE=1");
            AddResponse("OK");

            AddSendCommand("AT+CCWA=1");
            AddResponse("OK");

            AddSendCommand("AT+CLIP=1");
            AddResponse("OK");
        }

        public IndicatorStatusMap CreateIndicatorStatusMap(Action<PhoneState> phoneStateChangedCallback)
        {
            // A TimedOut procedure also throws here, because only Finished is accepted.
            if (this.Status != ATCommandHandlerStatus.Finished)
                throw new InvalidOperationException("Attempted to create indicator map from unfinished ServiceLevelConnectionProcedure");

            return new IndicatorStatusMap(_indicatorMap, _indicatorValues, phoneStateChangedCallback);
        }

    }
}

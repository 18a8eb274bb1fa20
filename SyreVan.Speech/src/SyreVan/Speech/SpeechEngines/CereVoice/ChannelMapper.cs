using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Speech.SpeechEngines.CereVoice
{
    /// <summary>
    /// Manages mapping voices to channels, capped at the capacity of the channel list
    /// </summary>
    internal class ChannelMapper
    {
        private readonly List<ChannelInfo> _channels = new List<ChannelInfo>(2);
        private readonly Func<SpeechEngineVoice, int> _createChannel;
        private readonly Action<SpeechEngineVoice> _deleteChannel;
        private int _nextChannelToReplace = 0;

        public ChannelMapper(Func<SpeechEngineVoice, int> createChannel, Action<SpeechEngineVoice> deleteChannel)
        {
            _createChannel = createChannel;
            _deleteChannel = deleteChannel;
        }

        /// <summary>
        /// Obtains the channel to use this voice - may return an existing channel
        /// </summary>
        public int GetChannelForVoice(SpeechEngineVoice voice)
        {
            // If we already have this voice employed on a channel, return the channel it's attached to
            var existingChannel = _channels.FirstOrDefault(c => c.Voice.InternalId == voice.InternalId);
            if (existingChannel != null)
                return existingChannel.ChannelID;

            // If not, set up the new channel
            int channelID;
            if (_channels.Count < _channels.Capacity)
            {
                // We have enough slots for the new channel, just add it
                channelID = _createChannel(voice);
                _channels.Add(new ChannelInfo(voice, channelID));
            }
            else
            {
                // Out of slots, replace one and loop around in the cache            
                _deleteChannel(_channels[_nextChannelToReplace].Voice);
                channelID = _createChannel(voice);
                _channels[_nextChannelToReplace] = new ChannelInfo(voice, channelID);
                _nextChannelToReplace = (_nextChannelToReplace + 1) % _channels.Capacity;
            }

            return channelID;
        }

        public IEnumerable<int> AllChannels => _channels.Select(c => c.ChannelID);

        private class ChannelInfo
        {
            public ChannelInfo(SpeechEngineVoice voice, int channelID)
            {
                Voice = voice;
                ChannelID = channelID;
            }

            public SpeechEngineVoice Voice { get;}
            public int ChannelID { get; }
        }
    }
}

/*
 * Turns Nuance engine output callbacks into renderer calls. The PCM from each callback is cut at
 * word-mark positions, so each piece carries the source position of the word that starts it. A
 * VE_MSPEECHDONE message adds a stop entry. Exceptions are logged and rethrown.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using NAudio.Wave;
using SyreVan.Speech.SpeechManager;
using VENET;

namespace SyreVan.Speech.SpeechEngines.Audio
{
    class NuanceRenderer : SpeechChunkRenderer<VE_OUTPUTDEVICE>
    {
        private const int _pcmBufferLength = 4096;
        private const int _markerBufferLength = 100;
        private readonly IntPtr _pcmBuffer = Marshal.AllocHGlobal(_pcmBufferLength);
        private readonly IntPtr _markerBuffer = Marshal.AllocHGlobal(_markerBufferLength * Marshal.SizeOf(typeof(VE_MARKINFO)));

        public override VE_OUTPUTDEVICE WaveCallback { get; }
        public override VE_OUTPUTDEVICE WavFileCallback { get; }

        public NuanceRenderer(WaveFormat waveFormat, string name) : base(waveFormat, name)
        {
            WaveCallback = OnWaveOutput;
            WavFileCallback = OnWavFileOutput;

        }
        private NUAN_ERROR OnWaveOutput(IntPtr hTtsInst, VE_MSG Msg, int Param, VE_OUTDATA OutData)
        {
            return OnOutput(Msg, OutData, _waveRenderer);
        }

        private NUAN_ERROR OnWavFileOutput(IntPtr hTtsInst, VE_MSG Msg, int Param, VE_OUTDATA OutData)
        {
            return OnOutput(Msg, OutData, _wavStreamRenderer);
        }

        private NUAN_ERROR OnOutput(VE_MSG message, VE_OUTDATA outData, IRenderer renderer)
        {
            try
            {
                if (SpeechEngines.DebugMode)
                {
                    Logger.Instance.InfoFormat("DEBUG: Nuance callback {0}", message);
                }
                if (outData.pOutPcmBuf != null)
                {
                    var bytesCopied = 0;
                    var eventMarkers = new int[]{};
                    if (outData.pMrkList != null)
                    {
                        // Only word marks are used. Doubling cntDestPos gives a byte position, and
                        // the modulo maps it into this buffer: position 3000 with a 4096-byte
                        // buffer gives 6000 % 4096 = 1904. Sorting keeps the pieces in order.
                        foreach (var marker in outData.pMrkList
                            .Where(m => m.eMrkType == VE_MARKTYPE.VE_MARKWORD)
                            .Select(m => new {Marker = m, End = (int)m.cntDestPos * 2 % outData.pOutPcmBuf.Length})
                            .OrderBy(m => m.End))
                        {
                            // The first piece carries no marker. Each later piece carries the
                            // cntSrcPos of the mark where it begins.
                            renderer.AddBuffer(outData.pOutPcmBuf, bytesCopied, marker.End, eventMarkers);
                            eventMarkers = new[] { (int)marker.Marker.cntSrcPos };
                            bytesCopied = marker.End;
                        }
                    }
                    // Sends the bytes from the last cut to the end. When there are no word marks,
                    // this is the whole buffer with no events.
                    renderer.AddBuffer(outData.pOutPcmBuf, bytesCopied, outData.pOutPcmBuf.Length, eventMarkers);
                }

                // Checked separately from the PCM, so a final callback without audio still ends
                // the chunk.
                if (message == VE_MSG.VE_MSPEECHDONE)
                {
                    renderer.AddStop();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.ToString());
                // Rethrown after logging, so NUAN_OK is returned only when every step succeeded.
                throw;
            }
            return NUAN_ERROR.NUAN_OK;
        }
    }
}

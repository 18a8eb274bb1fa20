/*
 * Rewinds a WAV stream, converts it to targetFormat and returns a new in-memory WAV positioned at
 * its start. IgnoreDisposeStream lets the writer finish the header on dispose without closing the
 * returned stream.
 */
using System;
using System.IO;
using NAudio.Wave;
using NAudio.Utils;

namespace SyreVan.Speech.SpeechManager
{
	static class NAudioResampler
	{
		public static MemoryStream Resample(Stream sourceStream, WaveFormat targetFormat)
		{
			var memoryStream = new MemoryStream();
			sourceStream.Seek(0, SeekOrigin.Begin);

			using (var reader = new WaveFileReader(sourceStream))
			using (var conversionStream = new WaveFormatConversionStream(targetFormat, reader))
			using (var writer = new WaveFileWriter(new IgnoreDisposeStream(memoryStream), targetFormat))
				conversionStream.CopyTo(writer);

			memoryStream.Position = 0;
			 return memoryStream;
		}
	}
}

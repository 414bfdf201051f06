// Stand-in for the LZMA SDK's SevenZip.Compression.LZMA.Decoder (7-Zip C# port) as the game
// modified it: Code also takes the BackgroundWorker it runs on and stops when cancelled. The work
// is handed to SharpCompress's LzmaStream.
using System.ComponentModel;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Decoder
	{
		byte[] properties;

		public void SetDecoderProperties(byte[] properties)
		{
			this.properties = (byte[])properties.Clone();
		}

		// Decodes outSize bytes from inStream's current position. inSize is not needed: the stream
		// is read as far as the data goes (the game passes the whole file's length). Damaged data
		// throws. When the worker is asked to cancel, e.Cancel is set and decoding stops.
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, object progress, BackgroundWorker worker, DoWorkEventArgs e)
		{
			LzmaStream lzma = new LzmaStream(properties, inStream, -1, outSize);
			bool cancelled = false;
			long left = Encoder.Copy(lzma, outStream, outSize, () => cancelled = worker != null && worker.CancellationPending);
			if (cancelled)
			{
				if (e != null)
				{
					e.Cancel = true;
				}
				return;
			}
			if (left > 0)
			{
				throw new InvalidDataException("LZMA data ends before " + outSize + " bytes");
			}
		}
	}
}

// Stand-in for the LZMA SDK's SevenZip.Compression.LZMA.Encoder (7-Zip C# port): the work is
// handed to SharpCompress's LzmaStream with its default encoder properties.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Encoder
	{
		LzmaEncoderProperties properties = LzmaEncoderProperties.Default;

		// Writes the 5 property bytes (lc/lp/pb and dictionary size) the decoder needs.
		public void WriteCoderProperties(Stream outStream)
		{
			byte[] props;
			using (LzmaStream probe = new LzmaStream(properties, false, Stream.Null))
			{
				props = probe.Properties;
			}
			outStream.Write(props, 0, props.Length);
		}

		// Compresses inSize bytes of inStream (all of it when inSize is negative) into outStream,
		// without an end marker; the reader knows the length. The progress argument stands for the
		// game's ICodeProgress (declared in the game's assembly, out of this one's reach); the game
		// passes null and it is not reported to.
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, object progress)
		{
			LzmaStream lzma = new LzmaStream(properties, false, outStream);
			Copy(inStream, lzma, inSize, null);
			// Flushes the range coder; outStream stays open.
			lzma.Dispose();
		}

		// Copies count bytes (all there are when count is negative) while stop, if given, says go
		// on. Gives the count still left: 0 when all came, negative when all were asked for.
		internal static long Copy(Stream from, Stream to, long count, System.Func<bool> stop)
		{
			byte[] buffer = new byte[1 << 16];
			while (count != 0 && (stop == null || !stop()))
			{
				int read = from.Read(buffer, 0, count < 0 || count > buffer.Length ? buffer.Length : (int)count);
				if (read <= 0)
				{
					break;
				}
				to.Write(buffer, 0, read);
				if (count > 0)
				{
					count -= read;
				}
			}
			return count;
		}
	}
}

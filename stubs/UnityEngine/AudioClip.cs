// Stand-in for UnityEngine.AudioClip (Unity 4 engine): a sound asset with its length in seconds,
// read from the file's header (WAV: data size / byte rate; Ogg Vorbis: last granule / sample rate).
using System;
using System.Text;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		internal AudioClip(string name, byte[] file)
		{
			this.name = name;
			length = Encoding.ASCII.GetString(file, 0, Math.Min(4, file.Length)) == "OggS" ? OggLength(file) : WavLength(file);
		}

		static float WavLength(byte[] f)
		{
			int byteRate = 0;
			for (int p = 12; p + 8 <= f.Length; )
			{
				string id = Encoding.ASCII.GetString(f, p, 4);
				int size = BitConverter.ToInt32(f, p + 4);
				if (id == "fmt ")
					byteRate = BitConverter.ToInt32(f, p + 16);
				else if (id == "data" && byteRate > 0)
					return (float)Math.Min(size, f.Length - p - 8) / byteRate;
				p += 8 + size + (size & 1);
			}
			return 0;
		}

		static float OggLength(byte[] f)
		{
			// The first page holds the Vorbis identification header, the last page the final granule.
			int packet = 27 + f[26];
			int rate = BitConverter.ToInt32(f, packet + 12);
			for (int p = f.Length - 14; p >= 0; p--)
				if (f[p] == 'O' && f[p + 1] == 'g' && f[p + 2] == 'g' && f[p + 3] == 'S')
					return rate > 0 ? (float)BitConverter.ToInt64(f, p + 6) / rate : 0;
			return 0;
		}
	}
}

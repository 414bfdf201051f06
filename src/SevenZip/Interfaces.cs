/*
 * Contracts for SevenZip coders: reporting progress, receiving decoder properties, taking coder
 * properties by ID and writing their properties to a stream.
 */
using System;

namespace SevenZip
{
	public interface ICodeProgress
	{
		void SetProgress(Int64 inSize, Int64 outSize);
	};

	public interface ISetDecoderProperties
	{
		void SetDecoderProperties(byte[] properties);
	}

	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, System.Object[] properties);
	}

	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(System.IO.Stream outStream);
	}
}

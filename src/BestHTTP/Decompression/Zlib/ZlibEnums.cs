/*
 * Enums that configure zlib compression: mode, strategy, flush behavior, block state, deflate
 * flavor and stream format.
 */
namespace BestHTTP.Decompression.Zlib
{
	internal enum BlockState
	{
		NeedMore = 0,
		BlockDone = 1,
		FinishStarted = 2,
		FinishDone = 3,
	}

	public enum CompressionMode
	{
		Compress = 0,
		Decompress = 1,
	}

	public enum CompressionStrategy
	{
		Default = 0,
		Filtered = 1,
		HuffmanOnly = 2,
	}

	internal enum DeflateFlavor
	{
		Store = 0,
		Fast = 1,
		Slow = 2,
	}

	public enum FlushType
	{
		None = 0,
		Partial = 1,
		Sync = 2,
		Full = 3,
		Finish = 4,
	}

	internal enum ZlibStreamFlavor
	{
		/// <summary>
		/// Values start at 1950, so default(ZlibStreamFlavor), which is zero, matches no named
		/// member.
		/// </summary>
		ZLIB = 1950,
		DEFLATE = 1951,
		GZIP = 1952,
	}
}

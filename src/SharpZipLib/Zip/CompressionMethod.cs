namespace SharpZipLib.Zip
{
	/// <summary>
	/// The compression methods an entry can use.
	/// </summary>
	public enum CompressionMethod
	{
		/// <summary>
		/// Stored - The entry is stored (no compression) 
		/// </summary>
		Stored = 0,
		/// <summary>
		/// Deflated - The entry is Deflated being Zip's default compression method
		/// </summary>
		Deflated = 8,
		/// <summary>
		/// Deflate64 is not supported by this library
		/// </summary>
		Deflate64 = 9,
		/// <summary>
		/// BZip2 allows the entry to use BZip2 compression
		/// </summary>
		BZip2 = 11,
		/// <summary>
		/// WinZipAES deals with strong encrypted archives see the WinZipAES specification for details
		/// </summary>
		WinZipAES = 99,
	}
}

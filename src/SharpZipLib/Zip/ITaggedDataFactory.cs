namespace SharpZipLib.Zip
{
	internal interface ITaggedDataFactory
	{
		/// <summary>
		/// Create a new <see cref="ITaggedData">tagged data</see> instance.
		/// </summary>
		/// <param name="tag">The tag id to create.</param>
		/// <param name="data">Data for the tag.</param>
		/// <param name="offset">The offset to begin reading data from.</param>
		/// <param name="count">The number of bytes of data available to read starting at offset.</param>
		/// <returns>The resulting instance.</returns>
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}

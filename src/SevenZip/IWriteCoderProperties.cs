using System.IO;

namespace SevenZip
{
	public interface IWriteCoderProperties
	{
		/// <summary>
		/// Writes the coder properties to the specified stream.
		/// </summary>
		/// <param name="outStream">
		/// The output <c>Stream</c> .
		/// </param>
		void WriteCoderProperties(Stream outStream);
	}
}

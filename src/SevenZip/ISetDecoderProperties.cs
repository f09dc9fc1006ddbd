namespace SevenZip
{
	public interface ISetDecoderProperties
	{
		/// <summary>
		/// Sets the decoder properties
		/// </summary>
		/// <param name="properties">
		/// Decoder properties.
		/// </param>
		void SetDecoderProperties(byte[] properties);
	}
}

namespace SevenZip
{
	public interface ICodeProgress
	{
		/// <summary>
		/// Callback progress function
		/// </summary>
		/// <param name="inSize">
		/// Size of input data already processed.
		/// </param>
		/// <param name="outSize">
		/// Size of output data already processed.
		/// </param>
		void SetProgress(long inSize, long outSize);
	}
}

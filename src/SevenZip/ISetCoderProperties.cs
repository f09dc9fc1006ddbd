namespace SevenZip
{
	/// <summary>
	/// Provides the functionality to set the coder properties
	/// </summary>
	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	};
}

namespace GameLibrary.Core.Data
{
    /// <summary>
    /// The root of the game's data model: its [Data] fields and [Child] containers are what a
    /// serializer writes and reads
    /// </summary>
    public class DataContainer
    {
        /// <summary>
        /// Hook for a container to complete its values after they were set
        /// </summary>
        protected virtual void DefaultPostInitWithPropertiesCustom()
        {
        }
    }
}

using System;

namespace GameLibrary.Core.Debug
{
    /// <summary>
    /// There is no saved data where a serializer looked for it
    /// </summary>
    public class NoDataException : Exception
    {
        public NoDataException(string _message)
            : base(_message)
        {
        }
    }
}

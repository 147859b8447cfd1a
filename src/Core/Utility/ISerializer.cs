using System.IO;

namespace Core.Utility
{
    /// <summary>
    /// Writes a message to a stream and reads one back, in the wire format of the factory that made it.
    /// </summary>
    public interface ISerializer
    {
        void Serialize(Stream stream, object message);

        T Deserialize<T>(Stream stream);
    }
}

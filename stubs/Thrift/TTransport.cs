// Stand-in for Apache Thrift's old synchronous C# transports (Thrift.Transport): TTransport, which
// the protocol reads from and writes to, and TStreamTransport over a pair of .NET streams.
using System.IO;

namespace Thrift.Transport
{
    public class TTransportException : TException
    {
        public TTransportException(string message) : base(message)
        {
        }
    }

    public abstract class TTransport
    {
        public abstract int Read(byte[] buf, int off, int len);

        public abstract void Write(byte[] buf, int off, int len);

        public abstract void Flush();

        /// <summary>Reads exactly len bytes, or throws when the input ends first.</summary>
        public int ReadAll(byte[] buf, int off, int len)
        {
            int got = 0;
            while (got < len)
            {
                int n = Read(buf, off + got, len - got);
                if (n <= 0)
                {
                    throw new TTransportException("Cannot read " + len + " bytes: the input ended after " + got);
                }
                got += n;
            }
            return got;
        }
    }

    /// <summary>Reads from the input stream and writes to the output stream; either may be null when unused.</summary>
    public class TStreamTransport : TTransport
    {
        private readonly Stream inputStream;
        private readonly Stream outputStream;

        public TStreamTransport(Stream inputStream, Stream outputStream)
        {
            this.inputStream = inputStream;
            this.outputStream = outputStream;
        }

        public override int Read(byte[] buf, int off, int len)
        {
            if (inputStream == null)
            {
                throw new TTransportException("No input stream");
            }
            return inputStream.Read(buf, off, len);
        }

        public override void Write(byte[] buf, int off, int len)
        {
            if (outputStream == null)
            {
                throw new TTransportException("No output stream");
            }
            outputStream.Write(buf, off, len);
        }

        public override void Flush()
        {
            if (outputStream != null)
            {
                outputStream.Flush();
            }
        }
    }
}

using System;
using System.IO;

namespace SevenZip
{
    /// <summary>
    /// Both sizes may be -1 while unknown, but the final call must pass real values.
    /// </summary>
    public interface ICodeProgress
    {
        /// <summary>
        /// Callback progress.
        /// </summary>
        /// <param name="inSize">
        /// Size of input data that was processed. Is -1 if unknown.
        /// You must specify correct value in finishing call.
        /// </param>
        /// <param name="outSize">
        /// Size of output data that was processed. Is -1 if unknown.
        /// You must specify correct value in finishing call.
        /// </param>
        void SetProgress(Int64 inSize, Int64 outSize);
    };

    public interface ISetCoderProperties
    {
        /// <summary>
        /// Parallel arrays: properties[i] is the value for propIDs[i].
        /// </summary>
        void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
    };

    public interface IWriteCoderProperties
    {
        void WriteCoderProperties(System.IO.Stream outStream);
    }

    public interface ISetDecoderProperties
    {
        /// <summary>
        /// Takes the raw property bytes that WriteCoderProperties writes to a stream.
        /// </summary>
        void SetDecoderProperties(byte[] properties);
    }
}

// Stand-in for Unity.Entities.Serialization.BinaryWriter: a sink that raw bytes are written to.
using System;

namespace Unity.Entities.Serialization
{
    public unsafe interface BinaryWriter : IDisposable
    {
        void WriteBytes(void* data, int bytes);
    }
}

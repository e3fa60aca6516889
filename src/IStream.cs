/*
 * Read-only contract for a stream that exposes a string Guid and a Name.
 */
using System;

namespace Melledor.StreamingServer.Common
{
    public interface IStream
    {
        #region Properties

        string Guid { get; }

        string Name { get; }

        #endregion

    }
}

/*
 * Read-only contract for a user account: Guid, Name and Password strings, a list of stream
 * strings, a DynamicStream string and eleven boolean Allow flags, all supplied by implementers.
 */
using System;
using System.Collections.Generic;

namespace Melledor.StreamingServer.Common
{
    public interface IUser
    {
        #region Properties

        string Guid { get; }

        string Name { get; }

        string Password { get; }

        /// <summary>
        /// Exposed as a mutable List, so anyone holding it can change its contents.
        /// </summary>
        List<string> Streams { get; }

        string DynamicStream { get; }

        bool AllowPTZ { get; }

        bool AllowInput { get; }

        bool AllowProfile { get; }

        bool AllowFileAccess { get; }

        bool AllowEventAccess { get; }

        bool AllowFileDelete { get; }

        bool AllowEventDelete { get; }

        bool AllowAlarmOutput { get; }

        bool AllowAudioOutput { get; }

        bool AllowUserConfiguration { get; }

        bool AllowAdmin { get; }

        #endregion

    }
}

/*
 * Declares a live-stream contract that reports an incoming buffer length and a buffer-checking
 * mode.
 */
namespace Melledor.StreamingServer.Common
{
    public interface IV264LiveStream : IStream
    {
        int IncomingBufferLen { get; }
        SIBehaviour SIBehaviour { get; }
    }

    /// <summary>
    /// The explicit values keep each member's number fixed even if members are reordered.
    /// </summary>
    public enum SIBehaviour
    {
        AlwaysCheckBuffer =0,
        DontCheckBuffer =1,
        DontCheckBufferWhenOnDemand = 2
    }
}

/*
 * Declares the log label string for VFS messages.
 */
using TaggedLogger;

namespace UnityCommon
{
    [LabelsAttribute()]
    public static class VFSLogs
    {
        public const string VFS = "UC.VFS";
    }
}

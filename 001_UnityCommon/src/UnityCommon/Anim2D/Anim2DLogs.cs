/*
 * Declares the log label string for Anim2D messages.
 */
using TaggedLogger;

namespace UnityCommon.Anim2D
{
    [LabelsAttribute()]
    public static class Anim2DLogs
    {
        public const string ANIM2D = "UC.Anim2D";
    }
}

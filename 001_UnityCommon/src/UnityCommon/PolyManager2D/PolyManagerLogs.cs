/*
 * Declares the log label string for Poly2D messages.
 */
using TaggedLogger;

namespace UnityCommon.PolyManager2D
{
    [LabelsAttribute()]
    public static class PolyManagerLogs
    {
        public const string POLY = "UC.Poly2D";
    }
}

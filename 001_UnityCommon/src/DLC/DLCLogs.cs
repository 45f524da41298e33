/*
 * Declares the log label string for DLC messages.
 */
using TaggedLogger;

namespace DLC
{
    [LabelsAttribute()]
    public static class DLCLogs
    {
        public const string DLC = "UC.DLC";
    }
}

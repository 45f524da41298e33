/*
 * Declares the log label string for Midi messages.
 */
using TaggedLogger;

namespace UnityCommon.Midi
{
    [LabelsAttribute()]
    public static class MidiLogs
    {
        public const string MIDI = "UC.Midi";
    }
}

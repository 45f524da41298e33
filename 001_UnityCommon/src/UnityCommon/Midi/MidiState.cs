/*
 * Lifecycle states, where DELETED is -1, DISABLED is 0 and the others count up from 1.
 */
namespace UnityCommon.Midi
{
    public enum MidiState
    {
        DELETED = -1,
        DISABLED = 0,
        ACTIVE,
        ALLOCATED,
        PAUSED,
        STOPPED
    };
}

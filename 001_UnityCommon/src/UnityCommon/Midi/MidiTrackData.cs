/*
 * Holds the note and animation configs that MidiTrackInstance.Init reads.
 */
using UnityEngine;

namespace UnityCommon.Midi {
  public class MidiTrackData : MonoBehaviour {
    public MidiNoteTrackConfig NoteConfig;
    public MidiAnimTrackConfig AnimConfig;
  }
}

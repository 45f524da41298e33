/*
 * Binds one GameObject to a MIDI audio track and an animation track through MidiManager. Init must
 * be called to pick up the configs and subscribe. After that, each manager load adds the audio
 * track and each unload releases it. Mute and volume are stored locally, so values set before the
 * manager loads are applied when the track is added.
 */
using UnityEngine;
using UnityCommon.Singleton;

namespace UnityCommon.Midi {
  public class MidiTrackInstance : MonoBehaviour {
    public MidiTrackData TrackData;
    public MidiNoteTrackConfig NoteConfig;
    public MidiAnimTrackConfig AnimConfig;

    public MidiTrack audiotrack;
    public MidiTrack animtrack;

    MidiManager manager;

    bool isMuted;
    public bool IsMuted {
      get {
        return this.isMuted;
      }
      set {
        this.setMuted(value);
      }
    }

    /// <summary>
    /// Muting also drops the animation track and unmuting fetches it again, so SyncMidiAnim falls
    /// back to its default animation while the track is muted.
    /// </summary>
    void setMuted(bool muted) {
      this.isMuted = muted;
      if (this.manager && this.manager.IsLoaded) {
        this.manager.muteTrack(this.audiotrack, muted);
        if (muted) {
          this.animtrack = null;
        } else if (this.animtrack == null) {
          this.animtrack = this.manager.AddAnimTrackInstance(base.gameObject, this.AnimConfig);
        }
      }
    }

    float volume = 1.0f;
    public float Volume {
      get {
        return this.volume;
      }
      set {
        this.setVolume(value);
      }
    }

    void setVolume(float v) {
      this.volume = v;
      if (this.manager && this.manager.IsLoaded) {
        this.manager.volumeTrack(this.audiotrack, v);
      }
    }

    public void Init() {
      if (TrackData == null) {
        TrackData = GetComponent<MidiTrackData>();
      }

      this.manager = SingletonBehaviour<MidiManager>.Instance;

      if (TrackData != null) {
        NoteConfig = TrackData.NoteConfig;
        AnimConfig = TrackData.AnimConfig;
      }

      // No note config or an empty track name means this object plays no music, and it never
      // subscribes to the manager.
      if (NoteConfig == null || string.IsNullOrEmpty(NoteConfig.TrackName)) {
        return;
      }

      // Both configs are required to subscribe. If the manager already has a loaded file, the
      // track is added right away instead of waiting for OnLoad.
      if (this.NoteConfig != null && this.AnimConfig != null) {
        this.manager.OnLoad += this.Instance_OnLoad;
        this.manager.OnUnload += this.Instance_OnUnload;
        if (this.manager.IsLoaded) {
          this.Instance_OnLoad();
        }
      }
    }

    void Instance_OnLoad() {
      this.audiotrack = this.manager.AddAudioTrackInstance(base.gameObject, this.NoteConfig, this.isMuted, this.volume);
      // Reapplies the stored mute state, which fetches the animation track and updates the loop
      // markers.
      this.setMuted(this.isMuted);
    }
    void Instance_OnUnload() {
      if (this.audiotrack != null) {
        if (this.manager) {
          this.manager.RemoveTrackInstance(this.audiotrack);
        }
        this.audiotrack = null;
      }
      this.animtrack = null;
    }

    /// <summary>
    /// Releases the track and unsubscribes, so the manager no longer calls into this destroyed
    /// component.
    /// </summary>
    void OnDestroy() {
      if (this.manager != null) {
        this.Instance_OnUnload();
        this.manager.OnLoad -= this.Instance_OnLoad;
        this.manager.OnUnload -= this.Instance_OnUnload;
      }
    }
  }
}

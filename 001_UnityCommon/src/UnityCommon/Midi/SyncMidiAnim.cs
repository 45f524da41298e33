/*
 * Keeps a 2D animation renderer's current clip and playback time in step with the animation track
 * of a MidiTrackInstance. Each frame, the current event on that track picks a clip from AnimConfig
 * by note number, or falls back to the default clip. The event's relative time, scaled by the
 * ratio of the MIDI tempo to the clip's tempo, sets where the clip should be. Manager load and
 * unload events refresh or drop the track instance reference.
 */
using System.Globalization;

using UnityEngine;

using UnityCommon.Singleton;
using UnityCommon.Anim2D;


namespace UnityCommon.Midi {
  [RequireComponent(typeof(AnimRenderer2D))]
  public class SyncMidiAnim : MonoBehaviour {
    AnimRenderer2D animrenderer;

    public MidiTrackInstance trackinstance;
    public AnimData2D DefaultAnimData;
    float BPMtimeScale;
    MidiManager midimanager;

    /// <summary>
    /// Forces the first clip assignment even before the renderer has an AnimController.
    /// </summary>
    bool firsttime = true;

    void Start() {
      this.midimanager = SingletonBehaviour<MidiManager>.Instance;
      this.midimanager.OnLoad += this.Instance_OnLoad;
      this.midimanager.OnUnload += this.Instance_OnUnload;

      if (this.midimanager.IsLoaded) {
        this.Instance_OnLoad();
      }
    }

    void OnDestroy() {
      if (this.midimanager) {
        this.midimanager.OnLoad -= this.Instance_OnLoad;
        this.midimanager.OnUnload -= this.Instance_OnUnload;
      }
    }

    void Instance_OnLoad() {
      animrenderer = GetComponent<AnimRenderer2D>();
      if (!this.trackinstance) {
        this.trackinstance = GetComponent<MidiTrackInstance>();
      }

      this.ComputeBpmStuff(animrenderer.AnimData);
    }

    void Instance_OnUnload() {
      this.trackinstance = null;
    }

    void ComputeBpmStuff(AnimData2D animData) {
      string tempo;
      float tempoF;
      if (animData != null && animData.Properties.TryGetValue("BPM", out tempo)) {
        tempoF = float.Parse(tempo, NumberStyles.Any, CultureInfo.InvariantCulture);
      } else {
        tempoF = this.midimanager.Midi.BPM;
      }

      // A clip's BPM property sets its tempo; without one the MIDI tempo is used, which gives a
      // scale of 1. With the MIDI at 120 and a clip at 60, the scale is 2: the clip plays twice as
      // fast, and event time 1.5 maps to clip time 3.
      this.BPMtimeScale = this.midimanager.Midi.BPM / tempoF;
    }

    void Update() {
      if (this.animrenderer != null) {
        if (this.animrenderer.AnimController != null || firsttime) {
          float newbirth = this.GetCurrentStateAnimationTime();
          AnimData2D targetAnimData = this.GetCurrentStateAnimationData();

          // do nothing when rewinded before this was born
          if (newbirth < 0) {
            return;
          }

          // A new clip is set only when the target differs from the current one; otherwise the
          // clip is kept and only its time is corrected.
          if (targetAnimData != this.animrenderer.AnimData || firsttime) {

            if (targetAnimData != null) {
              firsttime = false;
              ComputeBpmStuff(targetAnimData);
              animrenderer.SetAnimData(targetAnimData, newbirth * BPMtimeScale, null, null);
              animrenderer.AnimController.TimeScale = BPMtimeScale;
            } else if (animrenderer.AnimData != DefaultAnimData || firsttime) {
              if (DefaultAnimData != null) {
                firsttime = false;
                ComputeBpmStuff(DefaultAnimData);
                animrenderer.SetAnimData(DefaultAnimData, newbirth * BPMtimeScale, null, null);
                animrenderer.AnimController.TimeScale = BPMtimeScale;
              }
            }
          } else {
            float newtime = animrenderer.CurrentTime - (newbirth * BPMtimeScale);
            // The time is reset only when drift exceeds 0.05; smaller differences are left to play
            // out.
            if (Mathf.Abs(newtime) > 0.05f) {
              animrenderer.AnimController.TimeScale = BPMtimeScale;
              animrenderer.CurrentTime = newbirth * BPMtimeScale;
            }
          }
        }
      }
    }

    AnimData2D GetCurrentStateAnimationData() {
      if (!this.trackinstance) {
        return null;
      }

      MidiTrack mtrack = this.trackinstance.animtrack;
      if (mtrack == null ||
          mtrack.currentEvent() == null) {
        return null;
      }

      // param1 is matched against each anim's note. Only events of type 9 pick a clip; any other
      // type returns null, so Update uses the default.
      int noteid = mtrack.currentEvent().param1;

      int noteidx = -1;
      for (int i = 0; i < trackinstance.AnimConfig.anims.Length; ++i) {
        if (trackinstance.AnimConfig.anims[i].note == noteid) {
          noteidx = i;
          break;
        }
      }

      AnimData2D targetAnimData = null;
      if (mtrack.currentEvent().type == 9) {
        if (noteidx >= 0 && noteidx < trackinstance.AnimConfig.anims.Length) {
          targetAnimData = trackinstance.AnimConfig.anims[noteidx].anim;
        }
      }

      return targetAnimData;
    }

    float GetCurrentStateAnimationTime() {
      if (!this.trackinstance) {
        // With no track or no current event the time is 0, so Update still sets the default clip
        // from its start.
        return 0;
      }

      MidiTrack mtrack = this.trackinstance.animtrack;
      if (mtrack == null ||
          mtrack.currentEvent() == null) {
        return 0;
      }

      return this.midimanager.Midi.getEventRelativeTime(this.trackinstance.animtrack);
    }
  }
}

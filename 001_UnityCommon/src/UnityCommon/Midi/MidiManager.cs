/*
 * A manager component loads one MIDI file into a MidiFile component and disables all of its
 * tracks. It then activates tracks one at a time as objects register audio or animation instances.
 * Each time the set of active or muted tracks changes, updateLoopMarkers recomputes the loop
 * range, the per-instrument volumes and the skip points that jump over stretches no audible track
 * covers. OnLoad and OnUnload let registered objects add their tracks after a load and release
 * them before the data is cleared.
 */
using System.Collections.Generic;

using UnityEngine;
using TaggedLogger;
using UnityCommon.Singleton;

namespace UnityCommon.Midi {
  public class MidiManager : SingletonBehaviour<MidiManager> {
    MidiFile midi;
    bool isLoaded;

    public delegate void OnLoadHandler();
    /// <summary>
    /// Both events start with an empty handler, so they can be raised without a null check even
    /// when nothing is subscribed.
    /// </summary>
    public event OnLoadHandler OnLoad = () => { };

    public delegate void OnUnloadHandler();
    public event OnUnloadHandler OnUnload = () => { };

    List<MidiTrackInfo> activeTracks = new List<MidiTrackInfo>();

    public MidiFile Midi { get { return this.midi; } }
    public bool IsLoaded { get { return this.isLoaded; } }

    public void Load(TextAsset midiFile, float startTime = -1, bool autoPlay = true) {
      // Unloading first raises OnUnload for the previous file, so subscribers release their tracks
      // before new data is read.
      this.Unload();


      if (this.midi == null) {
        this.midi = base.gameObject.AddComponent<MidiFile>();
      }

      this.midi.readMidi(midiFile);

      int tracksCount = this.midi.tracks();
      for (int i = 0; i < tracksCount; i++) {
        this.midi.track(i).setDisabled();
      }

      if (autoPlay) {
        this.midi.play(startTime);
        this.midi.tick();
      } else {
        this.midi.pause();
      }

      this.isLoaded = true;
      this.OnLoad();
    }

    public void Unload() {
      if (this.midi != null && this.isLoaded) {
        this.OnUnload();

        this.midi.deleteActive();
        this.isLoaded = false;
      }
    }

    protected override void OnDestroy() {
      this.Unload();
      base.OnDestroy();
    }

    public void SetVolumeScale(float v) {
      if (this.midi) {
        this.midi.setVolumeScale(v);
      }
    }
    public void SetVolume(float v) {
      if (this.midi) {
        this.midi.setVolume(v);
      }
    }

    public void RemoveTrackInstance(MidiTrack track) {
      if (track != null) {
        this.midi.removeInstrumentReference(track.instrumentBank_);
        this.midi.releaseTrack(track);
      }

      // Break right after Remove: continuing the foreach over a list that has just changed would
      // throw.
      foreach (MidiTrackInfo trackInfo in this.activeTracks) {
        if (trackInfo.track == track) {
          this.activeTracks.Remove(trackInfo);
          break;
        }
      }

      this.updateLoopMarkers();

      if (this.activeTracks.Count == 0) {
        this.midi.stop();
      }
    }

    public MidiTrack AddAudioTrackInstance(GameObject obj, MidiNoteTrackConfig config, bool isMuted, float volume) {

      MidiTrack result = this.activateTrack(config.TrackName, obj, isMuted, volume);

      // Instances of the same track share an instrument bank, looked up by track name. Notes are
      // loaded only when no bank exists yet (-1), and addInstrumentReference counts each user of
      // the bank.
      result.instrumentBank_ = this.midi.findInstrument(result.name());
      if (result.instrumentBank_ == -1) {
        this.midi.allocateNewInstrumentBank(
          this.midi.findTrack(result),
          result.name()
        );

        for (int j = 0; j < config.notes.Length; j++) {
          this.midi.loadInstrument(result, config.notes[j].note, config.notes[j].instrument);
        }
      }

      this.midi.addInstrumentReference(result.instrumentBank_);

      this.updateLoopMarkers();

      // some metric for determining start time (so music doesn't end around loop point)
      float unsquishedLoopStart = 0.0f;
      int activeEngines = 0;
      int len = this.activeTracks.Count;
      // The new track is already in activeTracks, so an unmuted new track counts itself here. The
      // loop start that is kept belongs to the last active, unmuted track in the list.
      for (int i = 0; i < len; ++i) {
        if (this.activeTracks[i].track.status() == MidiState.ACTIVE &&
            !this.activeTracks[i].track.muted_) {
          activeEngines += 1;
          unsquishedLoopStart = this.activeTracks[i].track.loopStart();
        }
      }

      if (this.midi.State != MidiState.PAUSED) {
        // With exactly one audible track and playback stopped, play restarts 1 before that track's
        // loop start. While playing, only seekTrack is called for the new track. A paused file is
        // left alone.
        if (activeEngines == 1 && this.midi.State == MidiState.STOPPED) {
          this.midi.stop();
          this.midi.play(unsquishedLoopStart - 1);
        } else if (this.midi.State == MidiState.ACTIVE) {
          this.midi.seekTrack(result);
        }
      }

      return result;
    }

    public MidiTrack AddAnimTrackInstance(GameObject obj, MidiAnimTrackConfig config) {
      return AddAnimTrackInstance(config.TrackName);
    }

    public MidiTrack AddAnimTrackInstance(string trackName) {
      int trackNum = midi.findTrack(trackName);
      // Only a positive track index counts as found; any other result returns null.
      if (trackNum > 0) {
        return midi.track(trackNum);
      }

      // art track doesn't exist
      return null;
    }

    MidiTrack activateTrack(string name, GameObject obj, bool isMuted, float volume) {

      int trackNum = this.midi.findTrack(name);
      MidiTrack track = this.midi.track(trackNum);

      // Duplicate track for multiple sound effect instances
      if (track.status() == MidiState.ACTIVE) {
        trackNum = this.midi.duplicateTrack(track);
        track = this.midi.track(trackNum);
        track.instrumentBank_ = -1;
      }

      track.muted_ = isMuted;
      track.volume_ = volume;
      track.setActive();
      track.obj = obj;

      this.activeTracks.Add(
        new MidiTrackInfo(obj, track, trackNum)
      );

      return track;
    }

    void updateLoopMarkers() {

      // The range starts inverted, running from the last event back to the first, so the first
      // active unmuted track narrows it to that track's own loop range.
      float loopStartTime = this.midi.lastEvent();
      float loopEndTime = this.midi.firstEvent();

      // Calculate instrument count
      List<int> instcount = new List<int>();
      for (int i = 0; i < this.midi.instrumentCount(); i++) {
        instcount.Add(0);
      }
      foreach (MidiTrackInfo trackInfo in this.activeTracks) {
        if (trackInfo.track.status() == MidiState.ACTIVE && !trackInfo.track.muted_) {
          instcount[trackInfo.track.instrument()]++;
          if (loopStartTime > trackInfo.track.loopStart()) {
            loopStartTime = trackInfo.track.loopStart();
          }
          if (loopEndTime < trackInfo.track.loopEnd()) {
            loopEndTime = trackInfo.track.loopEnd();
          }
        }
      }

      // Squish volume of overactive instruments
      for (int i = 0; i < this.midi.instrumentCount(); i++) {
        if (instcount[i] > 20) {
          instcount[i] = 20;
        }
        // Each instrument's volume is 4 / (3 + n) for n active unmuted tracks using it, with n
        // capped at 20. So n = 1 gives 1, n = 5 gives 0.5, and n of 20 or more gives about 0.17.
        this.midi.instrument(i).vol = 4f / (3 + instcount[i]);
      }

      // Reset loop if none active
      if (loopStartTime == this.midi.lastEvent()) {
        loopStartTime = this.midi.firstEvent();
      }
      if (loopEndTime == this.midi.firstEvent()) {
        loopEndTime = this.midi.lastEvent();
      }
      this.midi.setLoopStart(loopStartTime);
      this.midi.setLoopEnd(loopEndTime);

      // Set up skip points
      this.midi.clearSkipPoints();

      // Walks the loop range and extends through spans covered by active unmuted tracks, adding a
      // skip point over each gap. Take A looping 0 to 4 and B looping 8 to 12. From 0, A reaches
      // 4. At 4 nothing covers, so the nearest later start gives skip point 4 to 8. From 8, B
      // reaches 12 and the walk ends.
      for (float time = loopStartTime; time < loopEndTime;) {
        float newTime = time;

        for (int i = 0; i < this.activeTracks.Count; i++) {
          if (this.activeTracks[i].track.status() == MidiState.ACTIVE &&
              !this.activeTracks[i].track.muted_ &&
              this.activeTracks[i].track.loopStart() <= time &&
              this.activeTracks[i].track.loopEnd() > newTime) {
            newTime = this.activeTracks[i].track.loopEnd();
          }
        }

        if (newTime == time) {
          // Nothing active here, so skip ahead till a track starts
          newTime = loopEndTime;

          for (int i = 0; i < this.activeTracks.Count; i++) {
            if (this.activeTracks[i].track.status() == MidiState.ACTIVE &&
                !this.activeTracks[i].track.muted_ &&
                this.activeTracks[i].track.loopStart() < newTime &&
                this.activeTracks[i].track.loopStart() > time) {
              newTime = this.activeTracks[i].track.loopStart();
            }
          }

          this.midi.addSkipPoint(time, newTime);
        }

        // newTime is always greater than time in both branches and a gap jumps at most to
        // loopEndTime, so the walk always ends.
        time = newTime;
      }
    }

    public void muteTrack(MidiTrack track, bool muted) {
      if (this.Midi != null && track != null) {
        this.Midi.muteTrack(track, muted);

        // Muting changes which tracks count toward the loop range, volumes and skip points, so all
        // three are recomputed. A change in volumeTrack affects none of them.
        this.updateLoopMarkers();
      }
    }

    public void volumeTrack(MidiTrack track, float volume) {
      if (this.Midi != null && track != null) {
        this.Midi.setTrackVolume(track, volume);

      }
    }

    public void Play() {
      if (this.midi != null && this.isLoaded) {
        this.midi.play(this.midi.loopStart() - 1.0f);
      }
    }

    public void Stop() {
      if (this.midi != null && this.isLoaded) {
        this.midi.pause();
      }
    }
  }
}

using System;
using UnityEngine;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityCommon.Anim2D;

//
// This is a minimal midi parser targeted at the intersection of midi files and the Sonix synth.
// 
// Currently we're just supporting Format 0, no time signature changes and just the active set
//    of commands/control changes.
//
// If you only want notes and icons you should be golden with this, however raw midi files created in
//   GarageBand, Live, VirtualStudio or any other DAW will probably not produce the same results.
//
namespace UnityCommon.Midi
{
    public struct SoundTimeStamp
    {
        public long samples;
        public SoundTimeStamp(long t)
        {
            samples = t;
        }
        /// <summary>
        /// Result is t2 minus this, so it is positive when t2 is later: stamps 100 and 160 give 60.
        /// </summary>
        public long timeDifference(SoundTimeStamp t2)
        {
            return t2.samples - samples;
        }

        public SoundTimeStamp getFutureStamp(long delta)
        {
            return new SoundTimeStamp(this.samples + delta);
        }
    }

    public class MidiSampleBank
    {
        public string name; // editor simplicity
        /// <summary>
        /// Counters and flags are plain fields; nothing here updates them.
        /// </summary>
        public int refCount;
        public bool deleted;
        /// <summary>
        /// One slot per MIDI note number 0 to 127; entries may be null when no sample is loaded.
        /// </summary>
        public AudioClip[] sample = new AudioClip[128];

        public float vol = 1.0f;
    }

    public class MidiActiveNote
    {    // when a note is hit, we active instances of this.
        // we never release these until close down, we just set the handle to null.
        // the underlying audiomanager just round-robins through its source instances
        //   so we're guaranteed 1/8th of a second or more to decay the note.
        public float pitch;
        public float vol;
        public GameObject obj;
        public AudioSource handle;

        /// <summary>
        /// Each note owns a GameObject kept across scene loads; the finalizer only drops references
        /// and never destroys that object.
        /// </summary>
        public MidiActiveNote()
        {
            obj = new GameObject();;
            obj.name = "MidiActiveNote";
            GameObject.DontDestroyOnLoad(obj);

            handle = obj.AddComponent<AudioSource>();

            handle.rolloffMode = AudioRolloffMode.Logarithmic;
            handle.minDistance = 5;
            handle.maxDistance = 500;
            handle.ignoreListenerVolume = true;
            handle.dopplerLevel = 0f; // kill off doppler as we're not doing sources 

        }
        ~MidiActiveNote()
        {
            handle = null;
            obj = null;
        }
    }
    public class MidiEvent : IComparable<MidiEvent>
    {  // an event in the MIDI stream.	
        public int type;
        public int param1;
        public int param2;

        public float time;

        public MidiEvent(float t, int ty, int p1, int p2)
        {
            time = t;
            type = ty;
            param1 = p1;
            param2 = p2;
        }

        /// <summary>
        /// Events order by time alone, so equal times compare as 0 and a sort may reorder them; a
        /// null other sorts first.
        /// </summary>
        public int CompareTo(MidiEvent otherEvent)
        {
            if (otherEvent == null) return 1;

            return this.time.CompareTo(otherEvent.time);
        }
    }

    public class MidiTrack
    {
        internal bool muted_;

        public int currentLocation_;
        public MidiEvent currentEvent_;

        /// <summary>
        /// Both loop points stay at -1 when the track does not loop.
        /// </summary>
        public float loopStart_ = -1;    // if the tune is looping, this is the loop start point
        public float loopEnd_ = -1; // -1 means no loop sorry


        public int instrumentBank_ = -1;		// if all of these tracks gets the same instrument, then the instrument is here

        /// <summary>
        /// The trailing comment's numbering does not match the MidiState names; go by the enum
        /// values used in the setters.
        /// </summary>
        public MidiState status_ = MidiState.ACTIVE;                      // 0 - dorment/not in memory, 1 track in memory, 2 track active.


        public byte[] midiData_;
        public string name_; // actual storage of track name;

        public List<MidiEvent> events_ = new List<MidiEvent>();   // all of the events in this track, you always need one track
        public List<MidiActiveNote> note_ = new List<MidiActiveNote>();   // active notes

        public float volume_ = 1.0f;
        public float pitch_ = 1.0f;

        public int trackindex;

        public GameObject obj;

        public string name()
        {
            return name_;
        }

        public MidiState status()
        {
            return status_;
        }

        public void setAllocated()
        {
            status_ = MidiState.ALLOCATED;;
        }
        public void setActive()
        {
            status_ = MidiState.ACTIVE;;
        }
        public void setDisabled()
        {
            status_ = MidiState.DISABLED;;
        }
        public void setDeleted()
        {
            status_ = MidiState.DELETED;;
        }


        public int instrument()
        {
            return instrumentBank_;
        }

        public MidiEvent currentEvent()
        {
            return currentEvent_;
        }

        public float loopStart()
        {
            return loopStart_;
        }
        public float loopEnd()
        {
            return loopEnd_;
        }

        /// <summary>
        /// The memberwise copy shares events_, midiData_, obj and currentEvent_ with the source;
        /// only the active note list is new, so clones play the same events without sharing sound
        /// sources.
        /// </summary>
        public MidiTrack cloneTrack()
        {
            MidiTrack t = (MidiTrack)this.MemberwiseClone();
            t.note_ = new List<MidiActiveNote>();
            return t;
        }
    }

    /// <summary>
    /// Inspector settings mapping a note number to a sound clip for one track.
    /// </summary>
    [Serializable]
    public class MidiNoteConfig
    {
        [ShowInInspector] 
        [LabelText("Sound")]
        public AudioClip instrument;
        [ShowInInspector]
        public int note;
    }

    [Serializable]
    public class MidiAnimConfig
    {
        [ShowInInspector]
        [LabelText("Animation")]
        public AnimData2D anim;
        [ShowInInspector]
        public int note;
    }


    /// <summary>
    /// Tracks are matched by TrackName; nothing here checks that it exists or that notes are
    /// unique.
    /// </summary>
    [Serializable]
    public class MidiNoteTrackConfig
    {
        [ShowInInspector]
        [LabelText("Note Track")]
        public string TrackName;
        [ShowInInspector]
        public MidiNoteConfig[] notes;

    }

    [Serializable]
    public class MidiAnimTrackConfig
    {
        [ShowInInspector]
        [LabelText("Animation Track")]
        public string TrackName;
        [ShowInInspector]
        public MidiAnimConfig[] anims;

    }

}

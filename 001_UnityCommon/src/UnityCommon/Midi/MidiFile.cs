/*
 * Parses a Standard MIDI File from a TextAsset into per-track lists of note events timed in
 * quarter notes, then plays them through pooled audio sources loaded from per-track sample banks.
 * Each LateUpdate, tick reads the audio DSP clock at 44100 samples per second, measures it from
 * soundStartTime_, and converts the result to quarter notes using combinedTempo_ (seconds per
 * quarter note divided by the play rate). updateCurrentTime moves that start stamp to wrap at the
 * loop end and to jump over skip points. oldTick then schedules note starts and ends MIDI_DELAY
 * seconds ahead. Volume and pitch are products of file, fade, track, note and bank factors,
 * reapplied whenever one of them changes.
 */
using System;
using UnityEngine;
using System.IO;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using std;
using System.Text;

namespace UnityCommon.Midi
{
	public class MidiFile : MonoBehaviour
	{
		/// <summary>
		/// Seconds of lead time added to every scheduled note so the audio system can start it on
		/// time; the event time getters subtract it back out.
		/// </summary>
		const float MIDI_DELAY = .5f;
		int midiFormat_;
		int quarter_;
		float currentTime_;
		SoundTimeStamp soundStartTime_ = new SoundTimeStamp(0);
		SoundTimeStamp lastUpdatedTime_ = new SoundTimeStamp(0);
		/// <summary>
		/// Seconds per quarter note read from the file; combinedTempo_ below is this divided by
		/// rate_.
		/// </summary>
		float midiTempo_;
		float combinedTempo_;
		float rate_;
		/// <summary>
		/// Pairs of (from, to) in quarter notes; entering from makes the playhead continue at to.
		/// </summary>
		List<pair<float,float>> skipPoints = new List<pair<float, float>>();
		float volume_;
		float pitch_;
		float fade_;
		float fade_speed_;
		float fadeTarget_;
		float loopStart_;
		float loopEnd_;
		/// <summary>
		/// Takes loopEnd_ only while the playhead is before it; the wrap check in updateCurrentTime
		/// uses this latched value.
		/// </summary>
		float currentLoopEnd_;
		float firstEvent_;
		float lastEvent_;
		MidiState state_;
		List<MidiSampleBank> instrument_ = new List<MidiSampleBank>();
		List<MidiTrack> tracks_ = new List<MidiTrack>();
		/// <summary>
		/// Notes returned by deleteNote, reused by createNote.
		/// </summary>
		List<MidiActiveNote> notePool = new List<MidiActiveNote>();
		/// <summary>
		/// Applied as AudioSource.minDistance to every note.
		/// </summary>
		float volumeScale = 1.0f;
		/// <summary>
		/// Defaults: rate, volume and pitch 1, loop points -1 meaning unset, and DISABLED until
		/// play.
		/// </summary>
		public MidiFile()
		{
			rate_ = 1.0f;
			quarter_ = 0;
			state_ = MidiState.DISABLED;
			volume_ = pitch_ = 1.0f;
			loopStart_ = loopEnd_ = -1;
			firstEvent_ = lastEvent_ = 0.0f;
		}
		void Awake()
		{
			
		}
		void Start()
		{
		}
		void OnEnable()
		{
			OnApplicationFocus();
		}
		void OnApplicationPause(bool pause)
		{
			if(pause)
			{
			}
			else
			{
				OnApplicationFocus();
			}
		}
		void OnApplicationFocus()
		{
		}
		void OnDisable()
		{
		}
		/// <summary>
		/// Runs after each frame's Update to advance the clock and schedule notes.
		/// </summary>
		void LateUpdate()
		{
			tick();
		}
		public void setLoopStart(float start)
		{
			loopStart_ = start;
		}
		public void setLoopEnd(float end)
		{
			loopEnd_ = end;
		}
		/// <summary>
		/// Stores a clone of track in the first slot whose track reports DELETED, or in a new slot,
		/// and returns that index; the index is written into the clone's trackindex so event time
		/// lookups find it.
		/// </summary>
		public int duplicateTrack(MidiTrack track)
		{
			int index = -1;
			//find available spot
			for(int i = 0; i < tracks_.Count; ++i)
			{
				if(tracks_[i].status() == MidiState.DELETED)
				{
					index = i;
					break;
				}
			}
			//none found, create new one
			if(index == -1)
			{
				index = tracks_.Count;
				tracks_.Add(new MidiTrack());
				tracks_[tracks_.Count-1].trackindex = tracks_.Count-1;
			}

			tracks_[index] = track.cloneTrack();
			tracks_[index].trackindex = index;
			
			return index;
		}
		/// <summary>
		/// The note count is read once and note 0 removed each pass, because deleteNote shifts the
		/// list down.
		/// </summary>
		public void releaseTrack(MidiTrack track)
		{
			track.setDisabled();
			track.trackindex = -1;
			for(int i = track.note_.Count; i > 0; --i)
			{
				deleteNote(track, 0);
			}
		}
		MidiEvent getCurrentEvent(int track)
		{
			return tracks_[track].currentEvent_;
		}
		public float getEventRelativeTime(MidiTrack track)
		{
			return getEventRelativeTime(track.trackindex);
		}
		/// <summary>
		/// Seconds since the track's current event, less the lead; e.g. 2 beats past at 0.5 s per
		/// beat gives 1.0 - 0.5 = 0.5.
		/// </summary>
		float getEventRelativeTime(int track)
		{
			return combinedTempo_ * (currentTime_ - tracks_[track].currentEvent_.time) - MIDI_DELAY;
		}
		/// <summary>
		/// Start stamp in seconds plus the event's offset in seconds, less the lead.
		/// </summary>
		double getEventAbsoluteTime(int track)
		{
			return soundStartTime_.samples / 44100.0 + combinedTempo_ * tracks_[track].currentEvent_.time - MIDI_DELAY;
		}
		public int tracks()
		{
			return tracks_.Count;
		}
		public MidiTrack track(int index)
		{
			return tracks_[index];
		}
		/// <summary>
		/// Starts one quarter note before time zero, giving a one-beat lead-in.
		/// </summary>
		public void play()
		{
			play(-1.0f);
		}
		float getPlayRate()
		{
			return rate_;
		}
		public float firstEvent()
		{
			return firstEvent_;
		}
		public float lastEvent()
		{
			return lastEvent_;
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
		/// Playback stops once no track is both ACTIVE and unmuted; DISABLED and PAUSED files are
		/// left as they are.
		/// </summary>
		public void tick()
		{
			//stop when all notes are not being played
			bool allstopped = true;
			for(int i = 0; i < tracks_.Count; ++i)
			{
				if(tracks_[i].status() == MidiState.ACTIVE && !tracks_[i].muted_)
				{
					allstopped = false;
					break;
				}
			}
			if(allstopped && state_!= MidiState.DISABLED && state_ != MidiState.PAUSED)
				stop();
			updateCurrentTime(new SoundTimeStamp((long)(AudioSettings.dspTime*44100.0)));
		}
		~MidiFile()
		{
			
		}
		/// <summary>
		/// Counts note-on events (type 0x9) with time in [start, end), both in quarter notes.
		/// </summary>
		public int countNotes(MidiTrack track, float start, float end)
		{
			int count = 0;
			for(int i = 0; i < track.events_.Count; ++i)
			{
				if(track.events_[i].type == 0x9 && track.events_[i].time >= start && track.events_[i].time < end)
					++count;
			}
			return count;
		}
		/// <summary>
		/// Finds the first note-off (type 0x8) at or after start in list order and returns end
		/// minus its time in seconds, or 0 if none; e.g. off at 3, end 5, 0.5 s per beat gives 1.0.
		/// </summary>
		public float nextNoteEnd(MidiTrack track, float start, float end)
		{
			for(int i = 0; i < track.events_.Count; ++i)
			{
				if(track.events_[i].type == 0x8 && track.events_[i].time >= start)
					return combinedTempo_ * (end - track.events_[i].time);
			}
			return 0;
		}
		/// <summary>
		/// Deleted banks are skipped, so a freed slot never matches.
		/// </summary>
		public int findInstrument(string name)
		{
			for(int i = 0; i < instrument_.Count; ++i)
			{
				if(!instrument_[i].deleted && instrument_[i].name == name)
				{
					return i;
				}
			}
			return -1;
		}
		public void addInstrumentReference(int instrumentIndex)
		{
			if(instrumentIndex >= 0)
				instrument_[instrumentIndex].refCount++;
		}
		/// <summary>
		/// Negative indexes are ignored. At zero references the slot is marked deleted for
		/// allocateNewInstrumentBank to reuse, and its samples become 128 empty entries, one per
		/// MIDI key.
		/// </summary>
		public void removeInstrumentReference(int instrumentIndex)
		{
			if(instrumentIndex >= 0)
			{
				instrument_[instrumentIndex].refCount--;
				if(instrument_[instrumentIndex].refCount == 0)
				{
					instrument_[instrumentIndex].deleted = true;
					instrument_[instrumentIndex].name = null;
					instrument_[instrumentIndex].sample = new AudioClip[128];
				}
			}
		}
		/// <summary>
		/// Puts a fresh bank in the first deleted slot or a new one and points the track at it. The
		/// bank starts with zero references; users are counted through addInstrumentReference.
		/// </summary>
		public void allocateNewInstrumentBank(int trackIndex, string trackName = null)
		{
			int index = -1;
			MidiSampleBank bank = new MidiSampleBank();
			//find open bank
			for(int i = 0; i < instrument_.Count; ++i)
			{
				if(instrument_[i].deleted)
				{
					index = i;
					break;
				}
			}
			if(index == -1)
			{
				index = instrument_.Count;
				instrument_.Add(bank);
			}
			tracks_[trackIndex].instrumentBank_ = index;
			if(trackName != null)
				bank.name = trackName;
			instrument_[index] = bank;
			bank.refCount = 0;
			bank.deleted = false;
		}
		public void readMidi(TextAsset midiFile)
		{
			// Clears all tracks and banks, then syncs the clock through tick, before parsing.
			deleteActive();
			tick();

			using(MemoryStream file = new MemoryStream(midiFile.bytes))
			{
				//read enough for the header
				byte[] header = new byte[8];

				//read MThd
				file.Read(header, 0, 8);
				// The first read holds the four tag bytes and the 32-bit header length, which is
				// not used; the next read takes the six header fields, each big-endian. A wrong
				// tag ends parsing with no tracks.
				if(header[0] != 'M' ||
				header[1] != 'T' ||
				header[2] != 'h' ||
				header[3] != 'd')
				{
					file.Close();
					return;
				}

				//read midi-format
				file.Read(header, 0, 6);
				// Big-endian 16-bit: bytes 0x00 0x01 give format 1.
				midiFormat_ = (header[1] + (header[0] << 8));

				//read track-format
				int tracks = (header[3] + (header[2] << 8));
				// A format 0 file has one chunk whose events fan out to one track per MIDI
				// channel, hence 16.
				if(midiFormat_ == 0)
					tracks_.Capacity = 16;
				else
					tracks_.Capacity = tracks;

				//read time division
				quarter_ = header[5] + (header[4] << 8);
				// Each chunk's raw bytes wait in midiData_ until the loop below parses them. A
				// wrong tag returns, leaving the tracks added so far without events.
				for(int i = 0; i < tracks; ++i)
				{
					tracks_.Add(new MidiTrack());
					//read midi track header
					//if fail, close - should be MTrk
					file.Read(header, 0, 8);
					if(header[0] != 'M' ||
					header[1] != 'T' ||
					header[2] != 'r' ||
					header[3] != 'k'	)
					{ 
						file.Close();
						return;
					}

					//make and read track
					int chunkLength = (header[7] + (header[6] << 8) + (header[5] << 16) + (header[4] << 24));
					// Chunk length is big-endian 32-bit.
					tracks_[i].midiData_ = new byte[chunkLength];
					tracks_[i].trackindex = i;
					file.Read(tracks_[i].midiData_, 0, chunkLength);
				}
				// The tracks a format 0 file fans out to hold no data of their own.
				for(; midiFormat_ == 0 && tracks < 16; ++tracks)
				{
					tracks_.Add(new MidiTrack());
					tracks_[tracks].trackindex = tracks;
				}

				// -1 marks the loop points unset until a marker sets them.
				loopStart_ = loopEnd_ = -1;
				// 120 bpm until a tempo event says otherwise.
				midiTempo_ = 0.5f;
				// Sentinel large enough that the first event lowers it.
				firstEvent_ = 999999;
				lastEvent_ = 0;
				// For format 0, tracks now counts 16, so the padded tracks are visited too; their
				// null midiData_ skips parsing, but the events the single chunk routed to them
				// still get sorted.
				for(int i = 0; i < tracks; ++i)
				{
					// t accumulates absolute ticks; presv is the last status byte seen, and state
					// is its high nibble, reused under running status when an event carries no
					// status byte.
					int t = 0;
					int presv = -1;
					int state = -1;
					MidiTrack MTrk = tracks_[i];

					for (int pos = 0; MTrk.midiData_ != null && pos < MTrk.midiData_.Length;)
					{
						//read next variable time delta
						int tmpTime = 0;

						// Variable-length quantity: seven bits per byte, high bit set on every
						// byte but the last; e.g. 0x81 0x00 is 128.
						while ((MTrk.midiData_[pos] & 0x80) != 0)
						{
							tmpTime = (tmpTime << 7) + (MTrk.midiData_[pos] & 0x7F);
							++pos;
						}
						tmpTime = (tmpTime << 7) + (MTrk.midiData_[pos] & 0x7F);
						++pos;

						//add delta time
						t += tmpTime;

						//Initial Values
						int stat = 0;

						//Get the MIDI event type
						//if this event uses the same type as the last use the last type
						if ((MTrk.midiData_[pos] & 0x80) != 0)
						{
							// Status byte present; otherwise stat stays 0 and the previous state
							// applies.
							presv = MTrk.midiData_[pos++];
							//get the type
							stat = (presv >> 4);
						}

						//if the type is a new type, save it for the next event
						if (stat >= 8 && stat < 15)
						{
							// 0xF system and meta events never enter state, so running status
							// continues across them.
							state = stat;
						}

						//for now, assume main MIDI events have only 2
						//bytes of data and that meta events are variable.
						//if this isn't the case, then we should break or assert
						int length = 2;

						//read meta information
						if (stat == 0xf)
						{
							//meta event = 0xFF
							if ((presv & 0xF) == 0xF)
							{
								int metatype = MTrk.midiData_[pos];
								// The meta length is variable-length, like the delta; the data
								// starts after it.
								int metalen = 0, start = pos + 1;
								while ((MTrk.midiData_[start] & 0x80) != 0)
									metalen = (metalen << 7) + (MTrk.midiData_[start++] & 0x7F);
								metalen = (metalen << 7) + (MTrk.midiData_[start++] & 0x7F);
								// length covers the type byte, the length bytes and the data, so
								// pos += length lands on the next delta.
								length = start - pos + metalen;
								if (metatype == 0x51)
								{
									//tempo
									//0x7a120 is 500 000 , which is 120bpm in micro seconds
									midiTempo_ = (MTrk.midiData_[pos+2] * 65536 + 
											MTrk.midiData_[pos+3] *256 +
											MTrk.midiData_[pos+4]) / 1000000.0f; 
								}
								else if (metatype == 0x3)
								{
									//track name
									MTrk.name_ = Encoding.ASCII.GetString(MTrk.midiData_, start, metalen);
								}
								else if (metatype == 0x6 && metalen == 1)
								{
									// A one-character marker '[' or ']' sets the track's loop
									// start or end in quarter notes (ticks divided by quarter_);
									// the file-wide loop keeps the earliest start and the latest
									// end.
									if (MTrk.midiData_[pos + 2] == '[')
									{
										MTrk.loopStart_ = t * 1.0f / quarter_;
										if (MTrk.loopStart_ < loopStart_ || loopStart_ == -1)
										{
											loopStart_ = MTrk.loopStart_;
										}
									}
									else if (MTrk.midiData_[pos + 2] == ']')
									{
										MTrk.loopEnd_ = t * 1.0f / quarter_;
										if (MTrk.loopEnd_ > loopEnd_ || loopEnd_ == -1)
										{
                                            loopEnd_ = MTrk.loopEnd_;
										}
									}
								}
							}
							else
							{
								//system exclusive event: a variable-length size, then that many bytes
								length = 0;
								while ((MTrk.midiData_[pos] & 0x80) != 0)
									length = (length << 7) + (MTrk.midiData_[pos++] & 0x7F);
								length = (length << 7) + (MTrk.midiData_[pos++] & 0x7F);
							}
						}
						//Note Off has a special format, so check for it first
						else if (state == 0x8)
						{
							int key = MTrk.midiData_[pos+0],
								velocity = MTrk.midiData_[pos+1];
							int tracknum = i;
							// In format 0 the channel, the low nibble of the status, picks the
							// track.
							if(midiFormat_ == 0)
								tracknum = presv & 0xF;
							// Offs are stamped one tick earlier and ons one tick later, so an off
							// and an on on the same tick get different times with the off first.
							tracks_[tracknum].events_.Add(new MidiEvent(((t-1) * 1.0f / quarter_), 0x8, key, velocity));
						}
						//Note On = 0x9
						else if (state == 0x9)
						{
							int key = MTrk.midiData_[pos+0],
								velocity = MTrk.midiData_[pos+1];
							int tracknum = i;
							if(midiFormat_ == 0)
								tracknum = presv & 0xF;
							// A note on with velocity 0 counts as a note off, as the MIDI standard
							// defines.
							if (velocity == 0)
							{
								tracks_[tracknum].events_.Add(
									new MidiEvent(((t-1) * 1.0f / quarter_), 0x8, key, velocity));
							}
							else
							{
								tracks_[tracknum].events_.Add(
									new MidiEvent(((t+1) * 1.0f / quarter_), 0x9, key, velocity));
							}
						}
						//Key Aftertouch = 0xa
						else if (state == 0xa)
						{

						}
						//Control Change = 0xb
						else if (state == 0xb)
						{

						}
						//Program Change = 0xc
						else if (state == 0xc)
						{
							// Program change and channel aftertouch carry one data byte; the other
							// channel events carry two.
							length = 1;
						}
						//Channel Aftertouch = 0xd
						else if (state == 0xd)
						{
							length = 1;
						}
						//Pitch Wheel = 0xe
						else if (state == 0xe)
						{

						}
			
						// The range covers every event, meta events included, in quarter notes.
						if(firstEvent_ > (t * 1.0f / quarter_))
							firstEvent_ = (t * 1.0f / quarter_);
						if(lastEvent_ < (t * 1.0f / quarter_))
							lastEvent_ = (t * 1.0f / quarter_);
						
						//go forward
						pos += length;
					}
					// seekTime and oldTick walk each list in order and stop at the first event
					// past the playhead. The raw bytes are dropped once parsed.
					MTrk.events_.Sort();
					MTrk.midiData_ = null;
				}
				file.Close();
				
				// Without markers the loop spans the first to the last event; tracks without their
				// own markers take the file-wide points.
				if (loopEnd_ < 0)
					loopEnd_ = lastEvent_;
				if (loopStart_ < 0)
					loopStart_ = firstEvent_;
				for (int i = 0; i < tracks; ++i)
				{
					if (tracks_[i].loopStart_ == -1)
					{
						tracks_[i].loopStart_ = loopStart_;
					}
					if (tracks_[i].loopEnd_ == -1)
					{
						tracks_[i].loopEnd_ = loopEnd_;
					}
				}
				currentTime_ = 0.0f;	
				// Playhead resets to 0, and combinedTempo_ takes the file's tempo at the current
				// rate.
				updateCombinedTempo(midiTempo_, rate_);	
			}
		}
		/// <summary>
		/// Shifts soundStartTime_ so the playhead keeps its quarter-note position when seconds per
		/// beat change. Example: 0.5 to 0.25 gives a multiplier of 1 - 0.25/0.5 = 0.5, moving the
		/// start forward by half the elapsed samples; half the samples at half the seconds per beat
		/// gives the same beat count.
		/// </summary>
		void updateCombinedTempo(float tempo, float rate)
		{
			//adjust start time by percentage remaining
			long timeSinceUpdate = soundStartTime_.timeDifference(lastUpdatedTime_);
			
			//positive is slowing down time, other is speeding
			double timeDiffMul = 1.0 - tempo / rate / combinedTempo_;
			
			soundStartTime_ = 
				soundStartTime_.getFutureStamp((long)(timeSinceUpdate * timeDiffMul));
			rate_ = rate;
			combinedTempo_ = tempo / rate;
		}
		public void setPlayRate(float rate)
		{
			// Rate scales both tempo and note pitch, so pitch is reapplied.
			updateCombinedTempo(midiTempo_, rate);
			setPitch(pitch_);
		}
		public void loadInstrument(MidiTrack track, int index, AudioClip clip)
		{
            // Loads the clip's audio data and stores it at key index in the track's bank.
            clip.LoadAudioData();
			instrument_[track.instrumentBank_].sample[index] = clip;
		}
		public int findTrack(string name)
		{
			for(int i = 0; i < tracks_.Count; ++i)
			{
				if(tracks_[i].name() == name)
					return i;
			}
			return -1;
		}
		public int findTrack(MidiTrack track)
		{
			
			for(int i = 0; i < tracks_.Count; ++i)
			{
				if(tracks_[i] == track)
					return i;
			}
			return -1;
		}
		/// <summary>
		/// startTime is in quarter notes: the start stamp is set that many beats' worth of samples
		/// before now, and seekTime receives seconds, so currentTime_ becomes startTime. A call
		/// while ACTIVE is ignored, and the fade resets to full.
		/// </summary>
		public void play(float startTime)
		{
			if(state_ == MidiState.ACTIVE)
				return;
			//assume valid timing
			lastUpdatedTime_ = new SoundTimeStamp((long)(AudioSettings.dspTime*44100.0));
			soundStartTime_ = lastUpdatedTime_.getFutureStamp((long)(-startTime * 44100 * combinedTempo_));
			seekTime(startTime * combinedTempo_);
			state_ = MidiState.ACTIVE;
			fade_ = 1;
			fade_speed_ = 0;
		}
		/// <summary>
		/// time is in seconds and becomes quarter notes; each track's position moves to its first
		/// event not before the playhead, and currentEvent_ is left unchanged.
		/// </summary>
		public void seekTime(float time)
		{//this does not really work well when time == currentTime_
			currentTime_ = time / combinedTempo_;
			for(int i = 0, e = tracks_.Count; i < e; ++i)
			{
				MidiTrack current = tracks_[i];

				current.currentLocation_ = 0;
				while(current.currentLocation_ < current.events_.Count &&
				      current.events_[current.currentLocation_].time < currentTime_)
					++current.currentLocation_;
			}
		}
		/// <summary>
		/// Unlike seekTime, this records the last event before the playhead in currentEvent_ and
		/// leaves the position on it, so oldTick reaches that event again on its next pass.
		/// </summary>
		public void seekTrack(MidiTrack currentTrack)
		{//works as long as you have not passed the seek point
			currentTrack.currentLocation_ = 0;
			while(currentTrack.currentLocation_ < currentTrack.events_.Count &&
			      currentTrack.events_[currentTrack.currentLocation_].time < currentTime_)
			{
				currentTrack.currentEvent_ = currentTrack.events_[currentTrack.currentLocation_];
				++currentTrack.currentLocation_;
			}
			if(currentTrack.currentLocation_ > 0)
				--currentTrack.currentLocation_;
		}
		public void addSkipPoint(float from, float to)
		{
			skipPoints.Add(new pair<float, float>(from, to));
		}
		public void clearSkipPoints()
		{
			skipPoints.Clear();
		}
		/// <summary>
		/// stop and pause both silence every note; updateCurrentTime freezes the playhead in both
		/// states, and tick calls stop only on a file that is not PAUSED.
		/// </summary>
		public void stop()
		{
			state_ = MidiState.STOPPED;
			stopTracks();
		}
		public void pause()
		{
			state_ = MidiState.PAUSED;
			stopTracks();
		}
		void stopTracks()
		{
			for(int i = 0; i < tracks_.Count; ++i)
			{
				MidiTrack track = tracks_[i];
				for(int j = track.note_.Count; j > 0; --j)
				{
					deleteNote(track, 0);
				}
			}
		}
		public void deleteActive()
		{
			// stop silences notes while the lists still exist; the state then ends as DISABLED
			// rather than STOPPED.
			stop();                    
			instrument_.Clear();
			tracks_.Clear();
			state_ = MidiState.DISABLED;
		}
		public void updateCurrentTime(SoundTimeStamp time)
		{
			// Samples elapsed since the last update.
			long timeDiff = lastUpdatedTime_.timeDifference(time);
			
			//not playing, just sync up
			if(state_ == MidiState.DISABLED ||
			   state_ == MidiState.STOPPED ||
			   state_ == MidiState.PAUSED)
			{
				// While not playing, the start stamp moves with the clock so currentTime_ stays
				// frozen.
				soundStartTime_ = soundStartTime_.getFutureStamp(timeDiff);
				lastUpdatedTime_ = time;
				return;
			}
			
			if(fade_speed_ != 0)
			{
				// fade_ moves by fade_speed_ per second; once it reaches or passes fadeTarget_ in
				// its direction of travel, it is clamped and fading ends.
				fade_ += fade_speed_ * timeDiff / 44100.0f;
				if((fade_speed_ > 0) == (fade_ >= fadeTarget_))
				{
					fade_ = fadeTarget_;
					fade_speed_ = 0;
				}
				setVolume(volume_);
			}
			// A gap over half a second (22050 samples) is absorbed into the start stamp, so the
			// playhead does not leap after a stall, and the code below sees no elapsed time.
			if(timeDiff > 44100/2)
			{
				soundStartTime_ = soundStartTime_.getFutureStamp(timeDiff);
				timeDiff = 0;
			}
			lastUpdatedTime_ = time;
			// Samples to seconds to quarter notes; e.g. 88200 samples at 0.5 s per beat gives 4.
			currentTime_ = soundStartTime_.timeDifference(time) / 44100.0f / combinedTempo_;
			if(currentTime_ < loopEnd_)
				currentLoopEnd_ = loopEnd_;
			
			if(currentTime_ > currentLoopEnd_)
			{
				// Crossed the loop end this frame: fire events up to the end, seek to loopStart,
				// and move the start stamp forward by the loop length. Example: loop 4 to 12 at
				// 0.5 s per beat moves it 44100*8*0.5 = 176400 samples.
				if((currentTime_ - timeDiff / 44100.0f / combinedTempo_) <= currentLoopEnd_)
				{
					currentTime_ = currentLoopEnd_;
					oldTick();
					seekTime(loopStart_*combinedTempo_);
					soundStartTime_ = soundStartTime_.getFutureStamp((long)(44100.0 * (currentLoopEnd_ - loopStart_) * combinedTempo_));
					
					currentTime_ = soundStartTime_.timeDifference(time) / 44100.0f / combinedTempo_;
				}
				else
				{
					// Already past the end before this frame, e.g. after a seek: rebases to
					// loopStart without firing the events passed over.
					float expected = currentTime_;
					seekTime(loopStart_*combinedTempo_);
                    soundStartTime_ = soundStartTime_.getFutureStamp((long)(44100.0 * (expected - loopStart_) * combinedTempo_) + timeDiff);                        
				
					currentTime_ = soundStartTime_.timeDifference(time) / 44100.0f / combinedTempo_;
				}
			}
			else
			{
				// A skip point covers [first, second) in quarter notes.
				for(int i = 0; i < skipPoints.Count; ++i)
				{
					if(currentTime_ >= skipPoints[i].first && currentTime_ < skipPoints[i].second)
					{
						// Entered this frame: fire events up to first, seek to second, and move
						// the start stamp back by second minus first so the playhead continues
						// from second.
						if((currentTime_ - timeDiff / 44100.0f / combinedTempo_) < skipPoints[i].first)
						{
							currentTime_ = skipPoints[i].first;
							oldTick();
							seekTime(skipPoints[i].second * combinedTempo_);
							soundStartTime_ = soundStartTime_.getFutureStamp((int)(44100.0 * (skipPoints[i].first - skipPoints[i].second) * combinedTempo_));
							
							currentTime_ = soundStartTime_.timeDifference(time) / 44100.0f / combinedTempo_;
						}
						else
						{
							// Already inside before this frame: the start stamp is rebased by the
							// distance from the playhead to second, without firing the events
							// passed over.
							soundStartTime_ = 
								soundStartTime_.getFutureStamp((int)(44100.0 * (currentTime_ - skipPoints[i].second) * combinedTempo_) + timeDiff);
							currentTime_ = soundStartTime_.timeDifference(time) / 44100.0f / combinedTempo_;
						}
					}
				}
			}

			oldTick();
		}
		/// <summary>
		/// For each track, fires events up to the playhead in list order. when is now plus
		/// MIDI_DELAY plus the event's offset from the playhead in seconds; e.g. an event 0.2 beat
		/// behind at 0.5 s per beat sounds 0.4 s from now. Note ons play only on ACTIVE tracks, at
		/// velocity/100.
		/// </summary>
		public void oldTick()
		{
			for(int i = tracks_.Count, c = 0; c < i; ++c)
			{
				MidiTrack current = tracks_[c];
				
				int size = current.events_.Count;
				while(current.currentLocation_ < size &&
				      current.events_[current.currentLocation_].time <= currentTime_)
				{
					current.currentEvent_ = current.events_[current.currentLocation_];
					double when = AudioSettings.dspTime + MIDI_DELAY + (current.currentEvent_.time - currentTime_) * combinedTempo_;
					if(current.currentEvent_.type == 0x9)
					{
						int velocity = current.currentEvent_.param2;

						if(current.status()  == MidiState.ACTIVE)
						{
							generateNote(current, instrument_[current.instrumentBank_].sample[current.currentEvent_.param1], 
							             velocity / 100.0f, 1.0f, when);
						}
					}
					else if(current.currentEvent_.type == 0x8)
					{
						// param1 is the key that indexes the bank's samples.
						int pitch = current.currentEvent_.param1;
						for(int k = 0; k < current.note_.Count; ++k)
						{
							// Notes of one key share their bank's sample, so only the notes
							// playing this key's sample get the end time.
							if(current.note_[k].handle.clip == instrument_[current.instrumentBank_].sample[pitch] || !current.note_[k].handle.isPlaying)
							{
								//this may not be a clean cut,
								//old note might be clipping
								current.note_[k].handle.SetScheduledEndTime(when);
							}
						}
					}
					current.currentLocation_++;
				}
				//delete all complete notes
				for(int j = 0; j < current.note_.Count; ++j)
				{
					if(!current.note_[j].handle.isPlaying)
					{
						// deleteNote returns j-1, so the note shifted into slot j is checked next.
						j = deleteNote(current, j);
					}
				}
			}
		}
		/// <summary>
		/// Stops and drops the track's notes without deactivating them or returning them to
		/// notePool, unlike deleteNote.
		/// </summary>
		public void stopTrackSounds(MidiTrack track)
		{
			for(int i = 0; i < track.note_.Count; ++i)
			{
				track.note_[i].handle.Stop();
			}
			track.note_.Clear();
		}
		public void setTrackVolume(MidiTrack track, float vol)
		{
			track.volume_ = vol;
			for(int i = 0; i < track.note_.Count; ++i)
			{
				// Mute (0 or 1) times fade times file volume times track volume times the note's
				// velocity share times bank volume; generateNote uses the same product.
				track.note_[i].handle.volume = (track.muted_ ? 0 : 1)
					*(fade_* volume_)
						*track.volume_
						*track.note_[i].vol
						*instrument_[track.instrumentBank_].vol;
			}
		}
		public void setTrackPitch(MidiTrack track, float pitch)
		{
			track.pitch_ = pitch;
			for(int i = 0; i < track.note_.Count; ++i)
			{
				// Play rate times file pitch times track pitch times note pitch.
				track.note_[i].handle.pitch = rate_
					*pitch_
					*track.pitch_
						*track.note_[i].pitch ;
			}
		}
		/// <summary>
		/// velocity is a rate per second, and its sign follows the direction toward vol; e.g. going
		/// from fade 1 to 0 at 0.5 takes two seconds.
		/// </summary>
		public void setFade(float vol, float velocity)
		{
			fade_speed_ = velocity;
			fadeTarget_ = vol;
			
			if(fadeTarget_ < fade_)
			{
                fade_speed_ = -velocity;
			}
        }
		public void setVolume(float volume)
		{
			volume_ = volume;
			for(int i = 0; i < tracks_.Count; ++i)
			{
				setTrackVolume(tracks_[i], tracks_[i].volume_);
			}		
		}
		public void setPitch(float pitch)
		{
			pitch_ = pitch;
			for(int i = 0; i < tracks_.Count; ++i)
			{
				setTrackPitch(tracks_[i], tracks_[i].pitch_);
			}
		}
		/// <summary>
		/// Returns the note to the pool: stopped, moved under this object and deactivated. Returns
		/// del-1 for loops that increment afterward.
		/// </summary>
		int deleteNote(MidiTrack track, int del)
		{
			track.note_[del].handle.Stop();
			track.note_[del].obj.gameObject.transform.parent = gameObject.transform;
			track.note_[del].obj.SetActive(false);
			notePool.Add(track.note_[del]);
			track.note_.RemoveAt(del);
			return del-1;
		}
		/// <summary>
		/// Reuses the first pooled note whose source is not playing, or makes a new one; it resets
		/// the play offset, applies volumeScale and parents the note at the track object's origin.
		/// </summary>
		MidiActiveNote createNote(MidiTrack track)
		{
			MidiActiveNote note = null;
			for(int i = 0; i < notePool.Count; ++i)
			{
				if(!notePool[i].handle.isPlaying)
				{
					note = notePool[i];
					notePool.Remove(note);
					note.handle.clip = null;
					break;
				}
			}
			if(note == null)
				note = new MidiActiveNote();

			note.handle.timeSamples = 0;
			note.handle.minDistance = volumeScale;
			track.note_.Add(note);
			note.obj.transform.parent = track.obj.transform;
			note.obj.transform.localPosition = Vector3.zero;
			note.obj.SetActive(true);
			return note;
		}
		/// <summary>
		/// Scheduled form used by oldTick. If when has passed, the note plays now from the offset
		/// reached by then: clip frequency × pitch × lateness, e.g. 44100 Hz at pitch 1 and 0.01 s
		/// late gives 441.
		/// </summary>
		void generateNote(MidiTrack track, AudioClip sample, float eventVolume, float pitch, double when)
		{
			MidiActiveNote note = createNote(track);

			note.vol = eventVolume;
			note.pitch = pitch;

			note.handle.volume = eventVolume 
					*(track.muted_ ? 0 : track.volume_)
					*volume_
					*fade_
					*instrument_[track.instrumentBank_].vol;
			note.handle.pitch = note.pitch
					*rate_*pitch_*track.pitch_;
			note.handle.clip = sample;
			
			double dspTime = AudioSettings.dspTime;
			if(dspTime > when)
			{
				note.handle.timeSamples = 
					(int)(note.handle.clip.frequency * note.handle.pitch * (dspTime - when));
				note.handle.Play();
			}
			else
			{
				note.handle.PlayScheduled(when);
				
			}
		}
		/// <summary>
		/// Immediate form used by playSound, with no start offset.
		/// </summary>
		void generateNote(MidiTrack track, AudioClip sample, float eventVolume, float pitch)
		{
			MidiActiveNote note = createNote(track);
			
			note.vol = eventVolume;
			note.pitch = pitch;
	
			note.handle.volume = eventVolume 
					*(track.muted_ ? 0 : track.volume_)
					*volume_
					*fade_
					*instrument_[track.instrumentBank_].vol;
			note.handle.pitch = note.pitch
					*rate_*pitch_*track.pitch_;
			note.handle.clip = sample;
			note.handle.Play();
		}
		/// <summary>
		/// Plays a sample from the track's bank right away, outside event playback.
		/// </summary>
		public void playSound(int audioTrack, int sample, float volume, float pitch)
		{
			MidiTrack current = track(audioTrack);
			generateNote(current, 
				instrument_[current.instrumentBank_].sample[sample],
				volume, 
				pitch);
		}
		public int instrumentCount()
		{
			return instrument_.Count;
		}
		public MidiSampleBank instrument(int index)
		{
			return instrument_[index];
		}
		public MidiState State { get { return state_; } }
		/// <summary>
		/// 60 over seconds per beat; e.g. 0.5 gives 120.
		/// </summary>
		[ShowInInspector]
		public float BPM
		{
			get {
				return 60.0f / combinedTempo_;
			}
		}
		[ShowInInspector]
		public float MidiTempo
		{
			get {
				return midiTempo_;
			}
		}
		[ShowInInspector]
		public float MidiCombinedTempo
		{
			get {
				return combinedTempo_;
			}
		}
		[ShowInInspector]
		public float Rate
		{
			get {
				return rate_;
			}
		}
		[ShowInInspector]
		public int TicksPerQuarterNote
		{
			get { return quarter_; }
		}
		/// <summary>
		/// Updates the notes that exist now; createNote applies the value to later ones.
		/// </summary>
		public void setVolumeScale(float v)
		{
			volumeScale = v;
			for(int i = 0; i < tracks_.Count; ++i)
			{
				MidiTrack track = tracks_[i];
				for(int j = 0; j < track.note_.Count; ++j)
				{
					track.note_[j].handle.minDistance = volumeScale;
				}	
			}
		}
		/// <summary>
		/// A null track is ignored. Unmuting a STOPPED file restarts it through play(), because
		/// tick stops playback once no ACTIVE track is unmuted.
		/// </summary>
		public void muteTrack(MidiTrack track, bool muted)
		{
			if(track != null)
			{
				track.muted_ = muted;
				setTrackVolume(track, track.volume_);
				if(muted == false && state_ == MidiState.STOPPED)
					play();

			}

		}
	}
	/// <summary>
	/// Holder tying a GameObject to a track and its index, with no logic of its own.
	/// </summary>
	public class MidiTrackInfo
	{
		public GameObject obj;
		public int trackIndex;
		public MidiTrack track;
		public MidiTrackInfo(GameObject obj, MidiTrack track, int trackIndex)
		{
			this.obj = obj;
			this.track = track;
			this.trackIndex = trackIndex;
		}

	}
}

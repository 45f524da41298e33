// JOBS 35: MIDI: reading a file, the manager playing a track instance's notes on AudioSources.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityCommon.Midi;
using UnityEngine;
using Xunit;

namespace Tests.Library
{
    /// <summary>
    /// Tests UnityCommon.Midi with hand-built standard MIDI files. Song wraps note events in a
    /// format-1 file with a tempo track and a "Piano" track. Asset writes the bytes into a
    /// Resources folder and loads them, and Played reads play records from every AudioSource. Tests
    /// load a song into the MidiManager singleton, attach a MidiTrackInstance mapping notes to
    /// clips, advance time, and compare play times, volumes, pitch and isPlaying.
    /// </summary>
    public class MidiTests
    {
        /// <summary>
        /// The chunk is laid out as the ASCII id, a 4-byte big-endian length, then the data.
        /// </summary>
        static byte[] Chunk(string id, params byte[] data)
        {
            var bytes = new List<byte>(Encoding.ASCII.GetBytes(id));
            bytes.AddRange(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            bytes.AddRange(data);
            return bytes.ToArray();
        }

        /// <summary>Format 1, 96 ticks a beat: a tempo track (120 bpm) and "Piano" with the given note events.</summary>
        static byte[] Song(params byte[] notes)
        {
            // Header: format 1, two tracks, 96 ticks per beat.
            var header = Chunk("MThd", 0, 1, 0, 2, 0, 96);
            // Tempo meta FF 51 with 0x07A120 = 500000 microseconds per beat, which is 120 BPM,
            // then end of track (FF 2F).
            var tempo = Chunk("MTrk", 0, 0xFF, 0x51, 3, 0x07, 0xA1, 0x20, 0, 0xFF, 0x2F, 0);
            // Track name meta FF 03 with length 5, followed by the five bytes of Piano. End of
            // track is appended after the notes.
            var piano = Chunk("MTrk", new byte[] { 0, 0xFF, 3, 5, (byte)'P', (byte)'i', (byte)'a', (byte)'n', (byte)'o' }
                .Concat(notes).Concat(new byte[] { 0, 0xFF, 0x2F, 0 }).ToArray());
            return header.Concat(tempo).Concat(piano).ToArray();
        }

        // Writes the bytes where Resources finds them and loads them as a TextAsset.
        static TextAsset Asset(string name, byte[] bytes)
        {
            var folder = Path.Combine(Engine.Root, "midi-resources");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name + ".bytes"), bytes);
            Resources.Folders.Add(folder);
            return Resources.Load<TextAsset>(name);
        }

        /// <summary>
        /// Gathers this clip's play records from every AudioSource and sorts them by DSP time, so
        /// index 0 is the earliest.
        /// </summary>
        static List<AudioSource.PlayRecord> Played(AudioClip clip)
        {
            return Resources.FindObjectsOfTypeAll<AudioSource>().SelectMany(s => s.Played)
                .Where(p => p.clip == clip).OrderBy(p => p.dspTime).ToList();
        }

        [Fact]
        public void ManagerPlaysTrackInstanceNotes()
        {
            // Notes 60 and 62, a beat each.
            var song = Asset("song", Song(0, 0x90, 60, 100, 96, 0x80, 60, 64, 0, 0x90, 62, 100, 96, 0x80, 62, 64));
            // A one-second mono clip at 44100 Hz.
            var clip = AudioClip.Create("piano", 44100, 1, 44100, false);

            var player = new GameObject("player").AddComponent<MidiTrackInstance>();
            player.NoteConfig = new MidiNoteTrackConfig
            {
                TrackName = "Piano",
                notes = new[] { new MidiNoteConfig { note = 60, instrument = clip }, new MidiNoteConfig { note = 62, instrument = clip } },
            };
            player.AnimConfig = new MidiAnimTrackConfig();
            player.Init();
            var manager = MidiManager.Instance;
            manager.Load(song);

            var midi = manager.Midi;
            // Two tracks, with the BPM taken from the tempo event.
            Assert.Equal((2, 120f), (midi.tracks(), midi.BPM));
            Assert.Equal("Piano", player.audiotrack.name());
            // The types are the status high nibbles: 9 for note-on and 8 for note-off.
            Assert.Equal(new[] { 0x9, 0x8, 0x9, 0x8 }, player.audiotrack.events_.Select(e => e.type));

            Engine.RunUntil(() => Played(clip).Count >= 2);
            var notes = Played(clip);
            // One beat at 120 BPM is 0.5 s between the two note-ons.
            Assert.Equal(0.5, notes[1].dspTime - notes[0].dspTime, 2);
            Assert.Equal(1f, notes[0].volume);
            Assert.NotEmpty(player.GetComponentsInChildren<AudioSource>());

            // The volume is set before stopping, so the note played after Play shows 0.5.
            manager.SetVolume(0.5f);
            manager.Stop();
            // Sixty frames with no new plays show that Stop holds.
            for (int i = 0; i < 60; i++)
                PlayerLoop.Frame();
            Assert.Equal(2, Played(clip).Count);

            manager.Play();
            Engine.RunUntil(() => Played(clip).Count >= 3);
            Assert.Equal(0.5f, Played(clip).Last().volume);

            Object.DestroyImmediate(player);
            // Destroying the track instance leaves the song stopped.
            Assert.Equal(MidiState.STOPPED, midi.State);
        }

        /// <summary>A track instance playing "Piano": note 60 on clip c, note 62 on clip d.</summary>
        static MidiTrackInstance PianoPlayer(AudioClip c, AudioClip d)
        {
            var player = new GameObject("player").AddComponent<MidiTrackInstance>();
            player.NoteConfig = new MidiNoteTrackConfig
            {
                TrackName = "Piano",
                notes = new[] { new MidiNoteConfig { note = 60, instrument = c }, new MidiNoteConfig { note = 62, instrument = d } },
            };
            player.AnimConfig = new MidiAnimTrackConfig();
            return player;
        }

        [Fact]
        public void NoteEndsAtItsNoteOff()
        {
            // Note 60 for 100 ticks, then note 62 from tick 120 to 197: its note-off comes just after
            // note 60 has ended (notes sound half a second after their events). An empty text event
            // 128 ticks later keeps the song from looping before the checks.
            var offs = Asset("offs", Song(0, 0x90, 60, 100, 100, 0x80, 60, 64, 20, 0x90, 62, 100, 77, 0x80, 62, 64, 0x81, 0, 0xFF, 1, 0));
            // Delta 100 ends note 60; delta 20 starts 62; delta 77 ends it; 0x81 0x00 is a
            // variable-length delta of 128.
            AudioClip c = AudioClip.Create("c", 44100, 1, 44100, false), d = AudioClip.Create("d", 44100, 1, 44100, false);

            var player = PianoPlayer(c, d);
            MidiManager.Instance.Load(offs);
            player.Init();

            Engine.RunUntil(() => Played(c).Count > 0);
            double on = Played(c)[0].dspTime;
            // The source whose last play was clip c is the one sounding note 60.
            var source = Resources.FindObjectsOfTypeAll<AudioSource>().First(s => s.Played.LastOrDefault().clip == c);
            // Note 60 sounds 98 ticks (0.51 seconds): note-ons come a tick late, note-offs a tick early.
            Engine.RunUntil(() => AudioSettings.dspTime >= on + 0.45);
            Assert.True(source.isPlaying);
            // At 120 BPM a tick is 0.5 / 96 s, so 98 ticks is about 0.51 s: playing at 0.45,
            // stopped by 0.6.
            Engine.RunUntil(() => AudioSettings.dspTime >= on + 0.6);
            Assert.False(source.isPlaying);

            Object.DestroyImmediate(player);
        }

        [Fact]
        public void Format0FileReadsPastSysexAndLongText()
        {
            // Format 0 with no tempo event: a sysex reset, a 130-byte text, then note 60 on channel 1 for a beat.
            var events = new byte[] { 0, 0xF0, 5, 0x7E, 0x7F, 9, 1, 0xF7, 0, 0xFF, 1, 0x81, 2 }.Concat(Enumerable.Repeat((byte)'x', 130))
                .Concat(new byte[] { 0, 0x91, 60, 100, 96, 0x81, 60, 64, 0, 0xFF, 0x2F, 0 }).ToArray();
            // Header: format 0, one track, 96 ticks per beat.
            var format0 = Asset("format0", Chunk("MThd", 0, 0, 0, 1, 0, 96).Concat(Chunk("MTrk", events)).ToArray());

            var midi = new GameObject("format0").AddComponent<MidiFile>();
            midi.readMidi(format0);
            // The single format-0 track is read as 16 tracks. With no tempo event the BPM reads
            // 120, and lastEvent reads 1 for this one-beat song.
            Assert.Equal((16, 120f, 1f), (midi.tracks(), midi.BPM, midi.lastEvent()));
            // Track 1 holds the channel 1 note, in order.
            Assert.Equal(new[] { (0x9, 60), (0x8, 60) }, midi.track(1).events_.Select(e => (e.type, e.param1)));
            Object.DestroyImmediate(midi.gameObject);
        }

        [Fact]
        public void ChordNoteEndsAloneAtTrackPitchAfterReload()
        {
            // Notes 60 and 62 start together; 60 ends after half a beat, 62 after a beat.
            var chord = Asset("chord", Song(0, 0x90, 60, 100, 0, 0x90, 62, 100, 48, 0x80, 60, 64, 48, 0x80, 62, 64, 0x81, 0, 0xFF, 1, 0));
            AudioClip c = AudioClip.Create("c", 44100, 1, 44100, false), d = AudioClip.Create("d", 44100, 1, 44100, false);

            // A second track instance with no config is initialised too, and it must not disturb
            // the piano instance.
            new GameObject("silent").AddComponent<MidiTrackInstance>().Init();
            var player = PianoPlayer(c, d);
            var manager = MidiManager.Instance;
            manager.Load(chord);
            player.Init();
            // The song is loaded again after Init, and the instance must still hold its track.
            manager.Load(chord);
            Assert.NotNull(player.audiotrack);
            manager.Midi.setTrackPitch(player.audiotrack, 1.5f);

            Engine.RunUntil(() => Played(d).Count > 0);
            double on = Played(d)[0].dspTime;
            // The pitch set on the track shows up on the recorded play.
            Assert.Equal(1.5f, Played(d)[0].pitch);
            var sources = Resources.FindObjectsOfTypeAll<AudioSource>();
            AudioSource sourceC = sources.First(s => s.Played.LastOrDefault().clip == c), sourceD = sources.First(s => s.Played.LastOrDefault().clip == d);
            // At 0.35 s, note 60 has ended (48 ticks is 0.25 s) while 62 runs until 0.5 s.
            Engine.RunUntil(() => AudioSettings.dspTime >= on + 0.35);
            Assert.Equal((false, true), (sourceC.isPlaying, sourceD.isPlaying));

            Object.DestroyImmediate(player);
        }
    }
}

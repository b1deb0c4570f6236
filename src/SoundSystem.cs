/*
 * Plays music and sound effects through the XNA content pipeline. Songs are all loaded at
 * construction and looked up by short ids, while sound effects load on first use by asset name and
 * are then cached. Global.SoundsOff silences everything, and effects also require Global.SoundOn.
 * MusicPlaying records the id last started.
 */
using System.Collections.Generic;
using Parkza;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Parkza.Model;

namespace Parkza
{
    class SoundSystem
    {
        ContentManager cm;
        private Dictionary<string, SoundEffect> soundEffects = new Dictionary<string, SoundEffect>();
        Dictionary<string, Song> songs = new Dictionary<string, Song>();
        public string MusicPlaying { get; set; }
        public double timePlayed { get; set; }
        public SoundSystem(ContentManager cm)
        {
            this.cm = cm;
            // Every song loads here, so a missing asset makes construction throw. Ids such as "3"
            // are the keys PlayMusic expects.
            songs.Add("3", cm.Load<Song>(@"music\onesamplesong2k14"));
            songs.Add("4", cm.Load<Song>(@"music\GYOLK"));
            songs.Add("5", cm.Load<Song>(@"music\minegen"));
            songs.Add("forest", cm.Load<Song>(@"music\forest"));
            songs.Add("wwwf", cm.Load<Song>(@"music\wwwf"));
            songs.Add("intro2", cm.Load<Song>(@"music\intro2"));
            songs.Add("ahhje2k12", cm.Load<Song>(@"music\AHHJE2k12"));
            songs.Add("cp3", cm.Load<Song>(@"music\cp3short"));
            songs.Add("egypt", cm.Load<Song>(@"music\egyptbra"));
            songs.Add("raindrops", cm.Load<Song>(@"music\raindrop2k14"));
            songs.Add("byo", cm.Load<Song>(@"music\byo2k14"));
            songs.Add("ice", cm.Load<Song>(@"music\ice"));
            MusicPlaying = "none";
        }

        public bool SOUNDS_OFF { get { return Global.SoundsOff; } }

        /// <summary>
        /// Returns the playing instance so a caller can adjust or stop it, or null when sounds are
        /// off. An uncached name is loaded and stored, and the call repeats once, now taking the
        /// cached branch.
        /// </summary>
        public SoundEffectInstance PlaySoundInstance(string name, float volume = 0.8f, bool loop = false)
        {
            if (SOUNDS_OFF || !Global.SoundOn)
                return null;
            if (soundEffects.ContainsKey(name))
            {
                var se = soundEffects[name].CreateInstance();
                se.Volume = volume;
                se.IsLooped = loop;
                se.Play();
                return se;
            }
            soundEffects[name] = cm.Load<SoundEffect>(name);
            return PlaySoundInstance(name, volume, loop);
        }

        public void PlaySound(string name, float volume = 0.8f)
        {
            if (SOUNDS_OFF || !Global.SoundOn)
                return;
            if (soundEffects.ContainsKey(name))
            {
                // Plays fire-and-forget with no pitch shift and centred pan.
                soundEffects[name].Play(volume, 0, 0);
                return;
            }
            soundEffects[name] = cm.Load<SoundEffect>(name);
            PlaySound(name, volume);
        }


        /// <summary>
        /// Returns true without playing when sounds are off. An unknown id stops any current music
        /// and returns false, leaving MusicPlaying unchanged. Known songs loop at full volume.
        /// </summary>
        internal bool PlayMusic(string id)
        {
            if (SOUNDS_OFF)
                return true;

            if (!songs.ContainsKey(id))
            {
                MediaPlayer.Stop();
                return false;
            }
            MusicPlaying = id;
            MediaPlayer.Play(songs[MusicPlaying]);
            MediaPlayer.Volume = 1f;
            MediaPlayer.IsRepeating = true;
            return true;
        }

        public bool Muted
        {
            get { return MediaPlayer.IsMuted; }
            set
            {
                MediaPlayer.IsMuted = value;
            }
        }

        internal void StopMusic()
        {
            MediaPlayer.Stop();
        }
    }
}

/*
 * Drives one looping music AudioSource and one-shot sound effects. Each run lifecycle callback
 * picks a clip from dataHolder.soundsData. Several of them play their clip only when it is
 * assigned, so otherwise the current music keeps going. The static vote flag on TTHudManager
 * decides whether menu music or the yanniOrLaurel clip is used. TTUserSettings gates music and
 * effects separately.
 */
using UnityEngine;
using System.Linq;

namespace ObroVik
{
    public class TTAudioManager : TTBehaviour
    {
        public AudioSource audioSource;

        public AudioClip yanniOrLaurel;
        

        public void Start()
        {
            audioSource = GetComponent<AudioSource>();
            // Turns off the AudioListener on every other GameObject, so this object keeps the only
            // active listener Unity expects.
            FindObjectsOfType<AudioListener>().ToList().ForEach(x => {
                if (x.gameObject != this.gameObject) x.enabled = false;
            });
            if (TTHudManager.voteWasTaken)
            {
                // Once the vote has happened, starts straight into menu music through the same
                // path as leaving a run.
                OnRunExit();
            }
        }

        public void PlayVoteMusic()
        {
            PlayMusic(yanniOrLaurel,1f);
        }

        public void VoteWasTaken()
        {
            PlayMusic(dataHolder.soundsData.menuMusic);
        }

        void PlayMusic(AudioClip clip, float volume =1f)
        {
            Debug.Log("Run music " + clip.name);
            // When music is off, returns without touching the current clip or stopping playback.
            if(!TTUserSettings.MusicOn)
            {
                return;
            }
            // Keeps the same clip playing when it is already running, so the repeated runMusic
            // calls from start, resume and continue do not restart it.
            if (clip == audioSource.clip && audioSource.isPlaying)
            {
                return;
            }
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.volume = volume;
            audioSource.Play();
        }

        /// <summary>
        /// Returns a clip from the first list whose id matches and which has at least one clip. It
        /// falls back to debugSound when nothing matches or every match is empty.
        /// </summary>
        AudioClip GetSound(string soundId)
        {
            foreach(ScriptableClipList clipList in dataHolder.soundsData.sounds)
            {
                if(clipList.id == soundId && clipList.clips.Count > 0)
                {
                    return clipList.GetSound();
                }
            }
            return dataHolder.soundsData.debugSound;
        }

        public void PlaySound(string soundId)
        {
            if(!TTUserSettings.SfxOn)
            {
                return;
            }
            AudioClip sound = GetSound(soundId);
            // Plays the clip at half volume at this object's position, without using the music
            // source.
            AudioSource.PlayClipAtPoint(sound, this.transform.position, 0.5f);
        }

        public void MusicTurnedOff()
        {
            if (audioSource)
            {
                audioSource.Stop();
            }
        }

        public void MusicTurnedOn()
        {
            // Chooses the same clip Start and VoteWasTaken would have chosen for the current vote
            // state.
            if (TTHudManager.voteWasTaken)
            {
                PlayMusic(dataHolder.soundsData.menuMusic);
            }
            else
            {
                PlayMusic(yanniOrLaurel);
            }
        }

        public override void OnRunEnter()
        {
            // Falls back to runMusic when no start-of-run clip is assigned.
            if (dataHolder.soundsData.startRunMusic)
            {
                PlayMusic(dataHolder.soundsData.startRunMusic);
            }
            else
            {
                PlayMusic(dataHolder.soundsData.runMusic);
            }
        }
        public override void OnRunStart()
        {
           PlayMusic(dataHolder.soundsData.runMusic);
        }

        /// <summary>
        /// Without an endRunMusic clip, the run music keeps playing.
        /// </summary>
        public override void OnRunEnd()
        {
            if(dataHolder.soundsData.endRunMusic)
            {
                PlayMusic(dataHolder.soundsData.endRunMusic);
            }
        }

        public override void OnRunExit()
        {
           PlayMusic(dataHolder.soundsData.menuMusic);
        }
        public override void OnRunPause()
        {
            if (dataHolder.soundsData.pauseDialogMusic)
            {
                PlayMusic(dataHolder.soundsData.pauseDialogMusic);
            }
        }
        public override void OnRunResume()
        {
            PlayMusic(dataHolder.soundsData.runMusic);
        }
        public override void OnRunContinue()
        {
            PlayMusic(dataHolder.soundsData.runMusic);
        }
        public override void OnRunLose()
        {
            if (dataHolder.soundsData.loseDialogMusic)
            {
                PlayMusic(dataHolder.soundsData.loseDialogMusic);
            }
        }
        public override void OnRunStartSwitchLevel()
        {
            if (dataHolder.soundsData.switchLevelMusic)
            {
                PlayMusic(dataHolder.soundsData.switchLevelMusic);
            }
        }

        public override void OnRunEndSwitchLevel()
        {
            if (dataHolder.soundsData.runMusic)
            {
                PlayMusic(dataHolder.soundsData.runMusic);
            }
        }
    }
}

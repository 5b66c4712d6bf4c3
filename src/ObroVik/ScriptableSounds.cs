/*
 * Keeps the game's audio clips: named music slots for the menu, the run and dialogs, one debug
 * sound, and lists of sound clips grouped under string ids. ScriptableClipList returns a random
 * clip from its group.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObroVik
{
    [System.Serializable]
    public class ScriptableClipList
    {
        public string id;
        [SerializeField] public List<AudioClip> clips;
        
        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so with 3 clips the index is 0, 1
        /// or 2. An empty list returns null before Random.Range is reached.
        /// </summary>
        public AudioClip GetSound()
        {
            if (clips.Count == 0)
            {
                return null;
            }
			
            int rndClip = Random.Range(0, clips.Count);
            return clips[rndClip];
        }
    }
    
	[CreateAssetMenu(fileName = "SoundsData", menuName = "ObroVik/Sounds Data")]
	public class ScriptableSounds : ScriptableObject
	{
		[Header("Must have musics")]
		[SerializeField] public AudioClip menuMusic;
		[SerializeField] public AudioClip runMusic;
		[Header("Optional musics")]
		[SerializeField] public AudioClip pauseDialogMusic;
		[SerializeField] public AudioClip loseDialogMusic;
		[SerializeField] public AudioClip startRunMusic;
		[SerializeField] public AudioClip endRunMusic;
		[SerializeField] public AudioClip switchLevelMusic;
		[Header("Sounds")]
		[SerializeField] public AudioClip debugSound;
		[SerializeField] public List<ScriptableClipList> sounds;
	}
}

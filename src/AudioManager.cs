/*
 * Plays game audio through one shared AudioSource owned by the most recently awakened instance,
 * and the static helpers do nothing while no instance exists. GameSound and GameMusic values are
 * mapped to inspector-assigned clips by SelectSound and ChangeMusic. One-shots layer over whatever
 * is playing, while ChangeMusic and PlayDelayed both overwrite the source's single clip slot.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    

    [System.Serializable]
    public class Sounds
    {
        public AudioClip placePiece;
        public AudioClip misplace;
        public AudioClip puzzleComplete;
        public AudioClip applause;
        public AudioClip pick;
    }

    [System.Serializable]
    public class Music {
        public AudioClip menu;
        public AudioClip gameplay;
    }

    /// <summary>
    /// Set in Awake, so with several instances in a scene the last one to wake receives every
    /// static call.
    /// </summary>
    static private AudioManager _singleton;

    [SerializeField]
    private AudioSource _audio;

    [SerializeField]
    private Sounds _sounds;

    [SerializeField]
    private Music _music;
    
    private void Awake() {
        _singleton = this;
    }

    public static AudioManager Instance() {
        return _singleton;
    }

    public static void PlayOneShot(AudioClip clip) {
        if (_singleton != null) {
            _singleton._audio.PlayOneShot(clip);
        }
    }

    public static void Play(GameMusic music) {
        if (_singleton != null) {
            _singleton.ChangeMusic(music);
        }
    }

    public static void PlayOneShot(GameSound sound) {
        if (_singleton == null) {
            return;
        }
        var clip = _singleton.SelectSound(sound);
        _singleton._audio.PlayOneShot(clip);
    }

    public static void PlayDelayed(GameSound sound, float delay) {
        if (_singleton == null) {
            return;
        }
        var clip = _singleton.SelectSound(sound);
        // Assigning the clip replaces any music clip currently set on the same source, so the
        // delayed sound takes over that slot.
        _singleton._audio.clip = clip;
        _singleton._audio.PlayDelayed(delay);
    }

    public AudioClip SelectSound(GameSound sound) {
        switch (sound) {
            case GameSound.PlacePiece:
                return _sounds.placePiece;
            case  GameSound.Misplace:
                return _sounds.misplace;
            case GameSound.PuzzleComplete:
                return _sounds.puzzleComplete;
            case GameSound.Applause:
                return _sounds.applause;
            case GameSound.Pick:
                return _sounds.pick;
        }
        // Reached only for a GameSound value with no case above, and PlayOneShot is then given a
        // null clip.
        return null;
    }

    /// <summary>
    /// Values other than Menu and Gameplay leave the current clip and playback untouched.
    /// </summary>
    public void ChangeMusic(GameMusic music) {
        switch (music) {
            case  GameMusic.Menu:
                _audio.clip = _music.menu;
                _audio.Play();
                break;
            case GameMusic.Gameplay:
                _audio.clip = _music.gameplay;
                _audio.Play();
                break;
        }

    }
}

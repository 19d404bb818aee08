/*
 * Plays one-shot effects and random background music through two AudioSources. Each source's mute
 * state is stored in PlayerPrefs and reapplied in Awake.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
    public AudioSource soundSource;
    public AudioSource musicSource;
    public AudioClip openDoorClip;
    public AudioClip success;
    public AudioClip weaponRelease;
    public AudioClip weaponReload;
    public AudioClip click;
    public AudioClip shieldActivate;
    public AudioClip pickUpHealth;
    public AudioClip[] backgrounds;

    public bool soundEnabled {
        get {
            // A missing key defaults to 1, so both channels start enabled until the player turns
            // them off.
            return PlayerPrefs.GetInt("Sound_Enabled", 1) == 1;
        }
        set {
            // Muting takes effect at once, and the stored value is what Awake reads on the next
            // load.
            soundSource.mute = !value;
            PlayerPrefs.SetInt("Sound_Enabled", value ? 1 : 0);
        }
    }

    public bool musicEnabled {
        get {
            return PlayerPrefs.GetInt("Music_Enabled", 1) == 1;
        }
        set {
            musicSource.mute = !value;
            PlayerPrefs.SetInt("Music_Enabled", value ? 1 : 0);
        }
    }

    void Awake() {
        soundSource.mute = !soundEnabled;
        musicSource.mute = !musicEnabled;
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        // This runs whenever nothing is playing, including before the first track, so a new random
        // track follows each one that ends.
        if (!musicSource.isPlaying)
            ChangeBackgroundMusic();
    }

    public void ChangeBackgroundMusic() {
        // The int overload of Random.Range excludes its upper bound, so every index can be picked,
        // the previous track included.
        musicSource.clip = backgrounds[Random.Range(0, backgrounds.Length)];
        musicSource.Play();
    }

    public void PlaySoundOnce(AudioClip clip) {
        if (clip == null)
            return;
        // PlayOneShot lets clips overlap. A null clip, such as an unassigned field, is skipped
        // above.
        soundSource.PlayOneShot(clip);
    }

    public void OpenDoor() {
        PlaySoundOnce(openDoorClip);
    }

    public void Success() {
        PlaySoundOnce(success);
    }

    public void WeaponRelease() {
        PlaySoundOnce(weaponRelease);
    }

    public void WeaponReload() {
        PlaySoundOnce(weaponReload);
    }

    public void Click() {
        PlaySoundOnce(click);
    }

    public void ShieldActivate() {
        PlaySoundOnce(shieldActivate);
    }

    public void PickUpHealth() {
        PlaySoundOnce(pickUpHealth);
    }
}

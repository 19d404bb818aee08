using UnityEngine;

public class CharacterDie : MonoBehaviour {
    public AudioClip[] cries;

    // Use this for initialization
    void Start() {
        // Plays a random cry when the corpse appears; cries must not be empty.
        GameController.Instance.sound.PlaySoundOnce(cries[Random.Range(0, cries.Length)]);
    }

    // Update is called once per frame
    void Update() {
    }

    public void PlayerDie() {
        // The delay lets the cry and corpse show before the loss screen. Invoke finds Lost by
        // name, so renaming it breaks the call.
        Invoke("Lost", 0.5f);
    }

    private void Lost() {
        Interface.Instance.Lost();
    }
}

using UnityEngine;

public class CharacterGrenadeAnimEnd : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Flag is set true before the weapon is reassigned, because the setter skips the animator and
    /// position updates while a throw is running.
    /// </summary>
    public void OnAnimEnd() {
        Player.Instance.fireGrenade();
        Player.Instance.grenadeAnimEnd = true;
        Player.Instance.weapon = Player.Instance.weapon;
        Interface.Instance.UpdateGrenadeState();
    }
}

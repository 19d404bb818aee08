using UnityEngine;

/// <summary>
/// The level's exit: the Player entering its trigger asks the level to finish.
/// </summary>
public class LevelExit : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag != "Player")
        {
            return;
        }

        Level.Instance.OnLevelExitTrigger();
    }
}

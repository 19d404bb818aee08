using UnityEngine;

/// <summary>
/// Pickup that adds health on contact with the Player tag and then removes itself.
/// </summary>
public class HealthBonus : MonoBehaviour {

    public float health = 50.0f;
	void OnTriggerEnter2D(Collider2D other)
    {
        //Проверяем отключен ли скрипт (сущ игр.объект) и тег другого столкнувшегося объекта с сущ игр. объектом.
        if (!enabled)
        {
            return;
        }

        if (other.tag != "Player")
        {
            return;
        }

        Player.Instance.health += health;

        GameController.Instance.sound.Success();

        Destroy(gameObject);
    }
}

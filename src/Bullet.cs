/*
 * A projectile that damages any Character it touches whose tag differs from its own, then destroys
 * itself; it is also destroyed once off screen.
 */
using UnityEngine;


public class Bullet : MonoBehaviour
{
	SpriteRenderer spriteRenderer;
	public float damage = 10;
	public float speed = 100;
	void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	void Update () 
	{
		if (!spriteRenderer.isVisible)
			Destroy(gameObject);	
	}

	void OnTriggerStay2D (Collider2D other)
	{
		// A matching tag is skipped entirely, so the bullet is neither destroyed nor deals damage.
		if (other.tag == gameObject.tag)
			return;

		Character character = other.GetComponent<Character>();
		if (character != null)
		{
			character.Damage(damage);			
		}

		Destroy(gameObject);
	}
}

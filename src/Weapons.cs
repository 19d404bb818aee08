/*
 * A single shared holder of weapon prefabs, reached through the static Instance. Each factory
 * clones a prefab at the origin, assigns the owning Character and cartridge count, and fills the
 * magazine to capacity. Instance is null until Awake runs.
 */
using UnityEngine;

public class Weapons : MonoBehaviour
{

	public static Weapons Instance;
	public Weapon pistol;
	public Weapon desertEagle;
	public Weapon shotGun;
	public Weapon gun;
	public Weapon uzi;
	public Weapon ak47;
	public Weapon m16;
	public Weapon machineGun;
	public Weapon grenade;
	public Weapon genesis;
	public Transform grenadeSmoke;

	public Weapon NewPistol (Character owner, int cartridgeCount)
	{
		var weapon = 
			Instantiate<Weapon> (pistol, Vector3.zero, Quaternion.identity).GetComponent<Weapon> ();
		
		weapon.owner = owner;
		weapon.cartridgeCount = cartridgeCount;
		// The new weapon starts fully loaded, and cartridgeCount is set separately from the loaded
		// amount.
		weapon.cartridgeLoaded = weapon.capacity;
		
		return weapon;
	}

	public Weapon NewGrenade (Character owner, int cartridgeCount)
	{
		var weapon = 
			Instantiate<Weapon> (grenade, Vector3.zero, Quaternion.identity).GetComponent<Weapon> ();
		
		weapon.owner = owner;
		weapon.cartridgeCount = cartridgeCount;
		weapon.cartridgeLoaded = weapon.capacity;
		
		return weapon;
	}

	public Weapon NewGrenadeSmoke (Character owner, int cartridgeCount)
	{
		// The smoke prefab is held as a Transform, so the Weapon component is looked up on the
		// clone.
		var weapon = 
			Instantiate<Transform> (grenadeSmoke, Vector3.zero, Quaternion.identity).GetComponent<Weapon> ();
		
		weapon.owner = owner;
		weapon.cartridgeCount = cartridgeCount;
		weapon.cartridgeLoaded = weapon.capacity;
		
		return weapon;
	}

	void Awake ()
	{
		// A later copy destroys its own GameObject, so the first Weapons to wake stays the
		// Instance.
		if (Instance != null) {
			Destroy (gameObject);
			return;
		}

		Instance = this;
	}

	// Update is called once per frame
	void Update ()
	{	
	}
}

/*
 * Drives a top-down 2D character: MoveDirect sets Rigidbody2D velocity and the legs, LookAt turns
 * the object, and the weapon property, fireBullet and fireGrenade keep the body and weapon
 * Animator states in step with the current Weapon. A grenade throw takes two steps: fireBullet
 * starts the animation and sets grenadeAnimEnd false, and fireGrenade does the actual throw.
 * Health is clamped to healthMax and shown on a child ProgressBar, and Damage that brings it to
 * zero or below spawns a corpse and destroys the object. Init must run first, since most members
 * use the children it finds.
 */
using UnityEngine;
using UnityEngine.Events;

public class Character : MonoBehaviour {
    public float speed = 20.0f;
    public float speedRotate = 1000.0f;

    protected static int STATE_STAND = 0;
    protected static int STATE_RUN = 1;
    protected static int STATE_PISTOL = 2;
    protected static int STATE_GRENADE = 4;

    public Transform bulletPos;
    public AudioClip[] cries;

    public GameObject diePref;
    protected Rigidbody2D rig;
    protected SpriteRenderer legs;
    protected SpriteRenderer body;
    protected SpriteRenderer fire;
    protected AudioSource audioSource;
    protected Animator fireAnim;

    protected static int HEALT_WIDTH = 50;

    [HideInInspector]
    public UnityEvent onMove = new UnityEvent();
    [HideInInspector]
    public UnityEvent onFire = new UnityEvent();
    [HideInInspector]
    public UnityEvent onDie = new UnityEvent();
    [HideInInspector]
    public UnityEvent onHealthChanged = new UnityEvent();

    protected Animator bodyAnim;
    protected Animator weaponAnim;
    protected Transform healthTrans;
    protected ProgressBar healthBar;
    private Quaternion healthQ;
    private Vector3 healthPos;

    protected Transform shieldTrans;
    protected Quaternion shieldQ;

    /// <summary>
    /// Signed angle in degrees, set by LookAt, which MoveDirect compares with the movement angle.
    /// </summary>
    protected float lookAngle = 0;
    protected Vector2 currentDirect;

    protected Weapon _weapon = null;

    public Weapon weapon {
        get {
            return _weapon;
        }
        set {
            _weapon = value;

            if (weapon != null) {
                // Resets the fire countdown to one shot interval, e.g. a speed of 4 gives 0.25.
                weapon.timeFireLeft = (1.0f / weapon.speed);
            } 

            // While a grenade throw animates, the animator states and muzzle positions are left
            // alone. Reassigning the weapon after the animation applies them.
            if (!grenadeAnimEnd)
                return;
            
            if (bodyAnim != null && weapon != null) {
                bodyAnim.SetInteger("State", weapon.bodyState);
                weaponAnim.gameObject.SetActive(weapon != Weapons.Instance.grenade);
                weaponAnim.SetInteger("State", weapon.weaponState);

                fire.transform.localPosition = weapon.firePosition;
                bulletPos.transform.localPosition = weapon.bulletPosition;
            }
        }
    }

    private float _health;

    public float health {
        get {
            return _health;
        }
        set {
            _health = value;

            // Only the upper bound is clamped, and negative values stay so that Damage can test
            // for death.
            if (_health > healthMax)
                _health = healthMax;

            healthBar.value = health;

            onHealthChanged.Invoke();
        }
    }

    private float animTime = -1;

    public bool grenadeAnimEnd = true;

    protected void Init() {
        rig = GetComponent<Rigidbody2D>();

        legs = transform.Find("Legs").GetComponent<SpriteRenderer>();
        body = transform.Find("Body").GetComponent<SpriteRenderer>();
        bodyAnim = body.GetComponent<Animator>();
        weaponAnim = transform.Find("Weapon").GetComponent<Animator>();

        audioSource = GetComponent<AudioSource>();

        healthTrans = transform.Find("Health");

        healthBar = healthTrans.GetComponent<ProgressBar>();

        healthQ = healthTrans.rotation;

        // Stored as parent minus bar position so that LateUpdate can restore the same world offset
        // whatever the rotation.
        healthPos = healthTrans.parent.transform.position - healthTrans.position;

        _health = healthMax;

        shieldTrans = transform.FindChild("Shield");
        if (shieldTrans != null) {
            shieldQ = shieldTrans.rotation;
        }

        fire = transform.Find("Fire").GetComponent<SpriteRenderer>();
        fireAnim = fire.GetComponent<Animator>();
    }

    protected void LateUpdate() {
        // Undoes the parent's rotation on the health bar and shield, keeping them at their
        // starting rotation and offset.
        healthTrans.rotation = healthQ;

        healthTrans.position = healthTrans.parent.position - healthPos;

        if (shieldTrans != null) {
            shieldTrans.rotation = shieldQ;
        }
    }

    protected Vector3 GetCorrectTarget(Vector3 target) {
        return target;
    }

    public float healthMax = 30;

    public void LookAt(Vector3 target) {
        // Vector2.Angle is unsigned, from 0 to 180, so the sign comes from whether the target is
        // above; a target straight below gives -90.
        lookAngle = Vector2.Angle(Vector2.right, target - transform.position);
        lookAngle = (transform.position.y < target.y) ? lookAngle : -lookAngle;

        var toRotation = Quaternion.Euler(new Vector3(0, 0, lookAngle));
        // Turns at most speedRotate degrees per second, e.g. 1000 at 60 frames is about 16.7
        // degrees a frame.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, toRotation, speedRotate * Time.deltaTime);
    }

    public void MoveDirect(Vector2 direct) {
        direct = direct.normalized;

        currentDirect = direct;

        float angle = Vector2.Angle(Vector2.right, direct);
        angle = (direct.y >= 0) ? angle : -angle;

        legs.transform.eulerAngles = new Vector3(0, 0,  angle - 90);
        // Legs show only while moving and within 60 degrees of the look angle. DeltaAngle wraps,
        // so 170 against -170 counts as 20.
        legs.enabled = (direct.x != 0 || direct.y != 0) && Mathf.Abs(Mathf.DeltaAngle(lookAngle, angle)) < 60;

        healthTrans.localPosition = new Vector3(0, 4.88f, 0);

        if (bodyAnim != null) {
            // Only weaponless or grenade-holding characters switch between stand and run here.
            // Other weapons keep the body state the weapon setter gave them.
            if (weapon == null || weapon == Weapons.Instance.grenade) {
                if (grenadeAnimEnd) {
                    if (direct.x == 0 && direct.y == 0) {
                        bodyAnim.SetInteger("State", STATE_STAND);
                    } else {
                        bodyAnim.SetInteger("State", STATE_RUN);
                    }
                }
            }
        }

        rig.velocity = new Vector2(direct.x * speed, direct.y * speed);

        if (!direct.Equals(Vector2.zero))
            onMove.Invoke();
    }

    public void fireBullet() {
        if (weapon == null)
            return;
        
        // Grenades skip Shoot here, because the throw happens in fireGrenade once the animation
        // ends.
        if (weapon != Weapons.Instance.grenade && !weapon.Shoot(bulletPos.position))
            return;
        
        // The grenade branch needs a body animator and no throw in progress, so repeated calls
        // during the animation do nothing.
        if (grenadeAnimEnd && weapon == Weapons.Instance.grenade && bodyAnim != null) {
            grenadeAnimEnd = false;
            if (bodyAnim != null) {
                bodyAnim.SetInteger("State", STATE_GRENADE);
            }
        } else if (weapon != Weapons.Instance.grenade) {
            fireAnim.Play("Fire");
            onFire.Invoke();
        }
    }

    public void fireGrenade() {
        if (weapon == null)
            return;

        // Moves the spawn point to the grenade's position for this shot, then back to the current
        // weapon's.
        bulletPos.transform.localPosition = Weapons.Instance.grenade.bulletPosition;

        if (Weapons.Instance.grenade.Shoot(bulletPos.position))
            onFire.Invoke();
        
        bulletPos.transform.localPosition = weapon.bulletPosition;
    }

    public void Damage(float damage) {
        health -= damage;

        // A dead character stays until the end of the frame, so a second hit in that frame finds
        // it disabled and does not kill it again.
        if (health <= 0 && enabled) {
            onDie.Invoke();

            var pos = new Vector3(transform.position.x, transform.position.y, diePref.transform.position.z);
            var corpse = Instantiate(diePref, pos, Quaternion.identity);

            // A player corpse schedules the loss screen, while any other death adds to the
            // result's securityDied count.
            if (tag == "Player") {
                corpse.GetComponent<CharacterDie>().PlayerDie();
            } else {
                GameController.gameResult.securityDied++;
            }

            Destroy(gameObject);
            enabled = false;
        }
    }

    public virtual void Die() {
    }
}

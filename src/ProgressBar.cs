/*
 * Draws a bar by scaling its x to a percentage of the width it starts with and picking a full,
 * middle or low sprite from that percentage. After each change it fades the bar out a little every
 * frame.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {

    public float width = 50;
    public bool showIfOnlyChanged = true;
    public float showTime = 1.0f;
    public Sprite progressFull;
    public Sprite progressMiddle;
    public Sprite progressLow;
    private Color colorHide;
    private Color colorVisible;
    private float hideSpeed = 0.01f;

    private float _value;
    public float value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            // value is a percentage: with a starting x scale of 2, a value of 50 gives an x scale
            // of 1.
            transform.localScale = new Vector3(value * width / 100.0f, transform.localScale.y, transform.localScale.z);
            sprite.color = colorVisible;

            // 75 and up uses the full sprite, 40 to just under 75 the middle one, and below 40 the
            // low one.
            if (value >= 75)
            {
                sprite.sprite = progressFull;
            }
            else if (value >= 40)
            {
                sprite.sprite = progressMiddle;
            }
            else
            {
                sprite.sprite = progressLow;
            }
        }
    }

    SpriteRenderer sprite;
	// Use this for initialization
	void Start () {
        width = transform.localScale.x;
        sprite = GetComponent<SpriteRenderer>();

        
        colorVisible = sprite.color;
        colorHide = colorVisible;
        colorHide.a = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
        // Alpha drops 0.01 per frame, so a bar shown at alpha 1 fades out over 100 frames.
        if (sprite.color.a > 0)
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - hideSpeed);
    }
}

/*
 * Tracks one level scene. It finds the Securities child holding the guards and lets the exit
 * trigger win only after every child is gone. On timed levels it counts levelTime down to an
 * automatic win while updating the timer text.
 */
using UnityEngine;

public class Level : MonoBehaviour {
    public static Level Instance;
    public Transform securities;
    public bool isTimeLevel = false;
    public float levelTime = 0;
    public bool stopped = false;

    void Awake()
    {
        if (Instance !=null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }
	// Use this for initialization
	public void Start () {
        
        securities = transform.FindChild("Securities");

        Interface.Instance.imageTime.gameObject.SetActive(isTimeLevel);
    }

    public bool IsAllSecuritiesDie()
    {
        if (securities == null)
        {
            return true;
        }
        // Children under Securities count as living guards, and a level without that child counts
        // as cleared.
        return securities.childCount == 0;
    }

    public void OnLevelExitTrigger()
    {
        if (!Instance.IsAllSecuritiesDie())
        {
            Interface.Instance.InfoShow("Необходимо зачистить уровень", 2.0f);
            return;
        }
        GameController.Instance.Win();
    }

	// Update is called once per frame
	void Update () {
	if (isTimeLevel && !stopped)
        {
            levelTime -= Time.deltaTime;
            if (levelTime <= 0)
            {
                GameController.Instance.Win();
            }
            // Shows whole seconds truncated toward zero, so 3.7 shows 3.
            Interface.Instance.textTime.text = ((int)levelTime).ToString();
        }
	}
}

/*
 * Keeps one object across scenes that holds the level index, coin balance and ad counter in
 * PlayerPrefs, and the current run's result in a static GameResult. Level code calls Win, which
 * records the win, sends analytics, may show an ad and loads the Shop scene. The shop pays out
 * from gameResult, and LoadLevel starts the next run with a fresh one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

    public static GameController Instance = null;
    public AudioController sound;
    public GameObject[] levelPrefs;

    public class GameResult
    {
        public bool isWin = false;
        public int securityDied = 0;
    }
    /// <summary>
    /// Static, so it survives the switch from the Level scene to the Shop scene, where the rewards
    /// are read from it.
    /// </summary>
    public static GameResult gameResult = new GameResult();

    public int level
    {
        get
        {
            return PlayerPrefs.GetInt("level", 0);
        }
        set
        {
            // Indices past the last prefab are ignored, so with 5 prefabs, winning level 4 leaves
            // the stored index at 4.
            if (value >= levelPrefs.Length)
            {
                return;
            }
            PlayerPrefs.SetInt("level", value);
        }
    }

    public static int coins
    {
        get
        {
            // With no stored value the balance starts at 0.
            return PlayerPrefs.GetInt("coins");
        }
        set
        {
            PlayerPrefs.SetInt("coins", value);
        }
    }
    
    void Awake()
    {
        if(Instance!=null)
        {
           // A second copy that arrives with a reloaded scene destroys itself, so Instance keeps
           // the first one.
           Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void LoadLevel()
    {
        if (level >= levelPrefs.Length)
        {
            return;
        }
        SceneManager.LoadScene("Level");
        // LoadScene finishes loading in a later frame, so the fresh result is in place before the
        // level's objects start counting into it.
        gameResult = new GameResult();
    }

    public void LoadShop()
    {
        LevelAnalytics();

        ShowADIfNeed();

        SceneManager.LoadScene("Shop");
    }

    /// <summary>
    /// LoadShop reports the won level; the index moves on after it, as the shop loads at the end of
    /// the frame.
    /// </summary>
    public void Win()
    {
        gameResult.isWin = true;

        LoadShop();
        level += 1;
    }

    public static bool ShowAd()
    {
        bool isReady = false;
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
            isReady = true;
        }
        return isReady;
    }
    private static int LEVELS_BETWEEN_ADS = 10;

    public static int levelAfterAds
    {
        get
        {
            // The default of LEVELS_BETWEEN_ADS - 1 lets the very first ShowADIfNeed call reach
            // the threshold.
            return PlayerPrefs.GetInt("levelAfterAds", LEVELS_BETWEEN_ADS - 1);
        }
        set
        {
            PlayerPrefs.SetInt("levelAfterAds", value);
        }
    }
    public static void ShowADIfNeed()
    {
        // Counts every shop visit; at 10 or more an ad is tried. The counter resets only if one
        // was shown, so a missing ad is retried on the next visit.
        levelAfterAds += 1;

        if (levelAfterAds >= LEVELS_BETWEEN_ADS)
        {
            if (GameController.ShowAd())
            {
                levelAfterAds = 0;
            }
        }
    }

    public void LevelAnalytics()
    {
        // activeWeapon is sent as the empty string when the player holds no weapon.
        Analytics.CustomEvent("levelEnd", new Dictionary<string, object>
            {
                { "level", level },
                { "isWin", gameResult.isWin },
                {"activeWeapon", (Player.Instance.weapon!=null)?Player.Instance.weapon.name:string.Empty },
                {"securityDied", gameResult.securityDied },
            });
    }
}

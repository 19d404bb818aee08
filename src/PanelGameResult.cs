/*
 * Drives the shop's result panel. Start translates its three caption labels. Show fills in the
 * kill count and coin sums, raises the Animator's show flag, waits the given seconds and lowers it
 * again; InterfaceShop starts it as a coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelGameResult : MonoBehaviour {
    public static PanelGameResult Instance;

    public Text textKilledCount;
    public Text textKilledCoins;
    public Text textVictoryPrice;
    public Text textTotalCoins;

    public Text textKilled;
    public Text textVictory;
    public Text textTotal;

    // Use this for initialization
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

	// Use this for initialization
	void Start () {
        textKilled.text = Translater.TranslateString(textKilled.text);
        textVictory.text = Translater.TranslateString(textVictory.text);
        textTotal.text = Translater.TranslateString(textTotal.text);
    }
	
	public IEnumerator Show(int killedCount, int KilledCoins, int victoryPrice, float time)
    {
        int total = KilledCoins + victoryPrice;
        // Nothing is shown when the run earned no coins, as with no kills and no win; 3 kills
        // worth 30 plus a win of 100 shows a total of 130.
        if (total > 0)
        {
            textKilledCount.text = killedCount.ToString();
            textKilledCoins.text = KilledCoins.ToString();
            textVictoryPrice.text = victoryPrice.ToString();
            textTotalCoins.text = (KilledCoins + victoryPrice).ToString();

            transform.GetComponent<Animator>().SetBool("show", true);
            yield return new WaitForSeconds(time);
            transform.GetComponent<Animator>().SetBool("show", false);
        }
        yield return null;
    }
}

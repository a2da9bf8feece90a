/*
 * Counts the worth of Money-tagged triggers into a Text label, then on Finish adds the scaled
 * total to a stored PlayerPrefs value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyPickuper : MonoBehaviour {

    public Text moneyOnLvl;
    public float currentMoney;

    void Start()
    {
        moneyOnLvl = GameObject.Find("Text").GetComponent<Text>();
        moneyOnLvl.text = "0";
    }
    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Money")
        {
            currentMoney += col.gameObject.GetComponent<MoneyCount>().moneyCount;
            moneyOnLvl.text = currentMoney.ToString();
        }
        if (col.gameObject.tag == "Finish")
        {
            // A missing key reads as 0; for example, 10 collected adds 173.7 to the saved total.
            float savedMoney = PlayerPrefs.GetFloat("SysConf.INI");
            savedMoney += (currentMoney * 17.37f);
            PlayerPrefs.SetFloat("SysConf.INI", savedMoney);
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Money")
        {
            Destroy(col.gameObject);
        }
        if (col.gameObject.tag == "Finish")
        {
            // Clearing on exit, after saving on enter, means a later Finish credits only money
            // gathered since.
            currentMoney = 0;
            moneyOnLvl.text = currentMoney.ToString();
        }
    }
}

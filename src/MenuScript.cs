/*
 * Runs a two-stage menu: the player cycles through car prefabs, then map objects, buying locked
 * ones with saved money. The chosen indices go to a DataSaver before a race scene loads. The
 * indices c and m are shared by all handlers. The Check methods read PlayerPrefs "Car"/"Map" keys
 * to decide whether the choose or buy button shows, and the Unblock methods write that key and
 * deduct the price. Start places the first car at the Anchor, and map buttons appear only after
 * OnChoseCarClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour
{
    public Button nextCarButton;
    public Button prevCarButton;
    public Button choseCarButton;
    public Button buyCarButton;
    public Button nextMapButoon;
    public Button prevMapButton;
    public Button choseMapButton;
    public Button buyMapButton;
    public Text moneyCounter;
    public Text priceCounter;
    public GameObject[] cars;
    public GameObject[] maps;
    public float[] carsPrice;
    public float[] mapsPrice;
    public enum DisableCarOrNo { Disable, No };
    public DisableCarOrNo disableCarOrNo;
    /// <summary>
    /// c indexes cars and m indexes maps; both wrap around at each end of their arrays.
    /// </summary>
    private int c = 0, m = 0;

    void Start()
    {
        StartPreparations();
    }

    public void OnNextCarClicked()
    {

        // The spawned car is found by its "Car" tag and destroyed first, so only one car stands at
        // the anchor.
        Destroy(GameObject.FindGameObjectWithTag("Car"));
        // Wraparound example: with 3 cars, c goes 0, 1, 2, then back to 0.
        if (c < cars.Length - 1)
        {
            c++;
        }
        else if (c == cars.Length - 1)
        {
            c = 0;
        }
        GameObject anchor = GameObject.FindGameObjectWithTag("Anchor");
        Instantiate(cars[c],anchor.transform.position,Quaternion.Euler(anchor.transform.eulerAngles));
        CheckUnblockCar(c);
    }

    public void OnPrevCarClicked()
    {

        Destroy(GameObject.FindGameObjectWithTag("Car"));
        if (c > 0)
        {
            c--;
        }
        else if (c == 0)
        {
            // From index 0 the previous car is the last one, e.g. index 2 of 3.
            c = cars.Length - 1;
        }
        GameObject car = Instantiate(cars[c]);
        GameObject anchor = GameObject.FindGameObjectWithTag("Anchor");
        car.transform.position = anchor.transform.position;
        car.transform.rotation = anchor.transform.rotation;
        CheckUnblockCar(c);
    }

    public void OnChoseCarClicked()
    {
        nextCarButton.gameObject.SetActive(false);
        prevCarButton.gameObject.SetActive(false);
        choseCarButton.gameObject.SetActive(false);
        buyCarButton.gameObject.SetActive(false);
        DataSaver dataSaver = FindObjectOfType<DataSaver>();
        // The chosen index goes to the DataSaver in the scene; if none exists, FindObjectOfType
        // returns null and this line throws.
        dataSaver.c = c;
        if (disableCarOrNo == DisableCarOrNo.Disable)
        {
            // The car is hidden only when the inspector option is Disable; otherwise it stays in
            // the scene.
            GameObject.FindGameObjectWithTag("Car").SetActive(false);
        }
        nextMapButoon.gameObject.SetActive(true);
        prevMapButton.gameObject.SetActive(true);
        // The map stage opens on map 0 with its lock state checked, matching m's starting value.
        CheckUnblockMap(0);
        maps[0].SetActive(true);
    }

    public void OnBuyCarClicked()
    {
        // The stored value is divided by 17.37 to get the balance; nothing happens if it is below
        // the price.
        float money = PlayerPrefs.GetFloat("SysConf.INI") / 17.37f;
        if (money >= carsPrice[c])
        {
            UnblockCar(c);
        }
    }

    public void OnNextMapClicked()
    {
        // The current map is hidden before the index moves, so only one map object is active at a
        // time.
        maps[m].SetActive(false);
        if(m < maps.Length - 1)
        {
            m++;
        }
        else if(m == maps.Length - 1)
        {
            m = 0;
        }
        CheckUnblockMap(m);
        maps[m].SetActive(true);
    }

    public void OnPrevMapClicked()
    {
        maps[m].SetActive(false);
        if (m > 0)
        {
            m--;
        }
        else if (m == 0)
        {
            m = maps.Length - 1;
        }
        CheckUnblockMap(m);
        maps[m].SetActive(true);
    }

    public void OnChoseMapClicked()
    {
        DataSaver dataSaver = FindObjectOfType<DataSaver>();
        dataSaver.m = m;
        // The scene name is "Race" plus the map index, e.g. map 2 loads "Race2", so that scene
        // must be in the build.
        SceneManager.LoadScene("Race" + m);
    }

    public void OnBuyMapClicked()
    {
        float money = PlayerPrefs.GetFloat("SysConf.INI") / 17.37f;
        if (money >= mapsPrice[m])
        {
            UnblockMap(m);
        }
    }

    void UnblockCar(int carID)
    {
        // Any value under this key unlocks the car, because CheckUnblockCar only tests that the
        // key exists.
        PlayerPrefs.SetString("Car" + c, "true");
        float money = PlayerPrefs.GetFloat("SysConf.INI") / 17.37f;
        money -= carsPrice[carID];
        moneyCounter.text = money.ToString();
        // The balance is multiplied back by 17.37 before storage, so the next read yields it
        // again; e.g. 100 minus price 40 stores 60 × 17.37 = 1042.2.
        money *= 17.37f;
        PlayerPrefs.SetFloat("SysConf.INI", money);
        buyCarButton.gameObject.SetActive(false);
        choseCarButton.gameObject.SetActive(true);
    }

    void UnblockMap(int mapID)
    {
        PlayerPrefs.SetString("Map" + m, "true");
        float money = PlayerPrefs.GetFloat("SysConf.INI") / 17.37f;
        money -= mapsPrice[mapID];
        moneyCounter.text = money.ToString();
        money *= 17.37f;
        PlayerPrefs.SetFloat("SysConf.INI", money);
        buyMapButton.gameObject.SetActive(false);
        choseMapButton.gameObject.SetActive(true);
    }

    void CheckUnblockCar(int carID)
    {
        // Owned cars hide the price and show the choose button; unowned ones show their price and
        // the buy button.
        if (PlayerPrefs.HasKey("Car" + carID))
        {
            priceCounter.gameObject.SetActive(false);
            priceCounter.text = string.Empty;
            choseCarButton.gameObject.SetActive(true);
            buyCarButton.gameObject.SetActive(false);
        }
        else
        {
            priceCounter.gameObject.SetActive(true);
            priceCounter.text = carsPrice[carID].ToString();
            choseCarButton.gameObject.SetActive(false);
            buyCarButton.gameObject.SetActive(true);
        }
    }
    void CheckUnblockMap(int mapID)
    {
        if(PlayerPrefs.HasKey("Map" + mapID))
        {
            // priceCounter is shared with the car stage, so it is reset here for maps.
            priceCounter.gameObject.SetActive(false);
            priceCounter.text = string.Empty;
            choseMapButton.gameObject.SetActive(true);
            buyMapButton.gameObject.SetActive(false);
        }
        else
        {
            priceCounter.gameObject.SetActive(true);
            priceCounter.text = mapsPrice[mapID].ToString();
            choseMapButton.gameObject.SetActive(false);
            buyMapButton.gameObject.SetActive(true);
        }
    }

    void StartPreparations()
    {
        // The flag key limits this pass to the first launch; items priced 0 get an unlock key.
        if (!PlayerPrefs.HasKey("FirstProgon")) //Определяем, первый ли запуск игры
        {
            for (int i = 0; i < cars.Length - 1; i++)
            {
                if (carsPrice[i] == 0)
                {
                    PlayerPrefs.SetString("Car" + i, "true");
                }
            }
            for (int i = 0; i < maps.Length - 1; i++)
            {
                if (mapsPrice[i] == 0)
                {
                    PlayerPrefs.SetString("Map" + i, "true");
                }
            }
            PlayerPrefs.SetString("FirstProgon", "true");
        }
        //Запись монет на сцену
        float money = PlayerPrefs.GetFloat("SysConf.INI");
        // The same division as in purchases, so the counter shows the spendable balance.
        moneyCounter.text = "" + money / 17.37f;

        //Показываем кнопки
        nextCarButton.gameObject.SetActive(true);
        prevCarButton.gameObject.SetActive(true);

        //Тачка при запуске меню
        GameObject anchor = GameObject.FindGameObjectWithTag("Anchor");
        // The first car spawns while c is still 0, keeping the display and index in step.
        Instantiate(cars[0], anchor.transform.position, Quaternion.Euler(anchor.transform.eulerAngles));
        CheckUnblockCar(0);
    }
}

/*
 * Button handlers that switch panels: picking a language hides canvas1 and shows EN or RU, while
 * starClicked shows canvas2 and hides both language objects.
 */
using UnityEngine;

public class Quote : MonoBehaviour {

    public GameObject canvas1;
    public GameObject canvas2;
    public GameObject EN;
    public GameObject RU;
    public void ruClicked()
    {
        canvas1.SetActive(false);
        RU.SetActive(true);
    }
    public void enClicked()
    {
        canvas1.SetActive(false);
        EN.SetActive(true);
    }
    public void starClicked()
    {
        canvas2.SetActive(true);
        EN.SetActive(false);
        RU.SetActive(false);
    }
}

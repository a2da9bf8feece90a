using UnityEngine;

public class Quote : MonoBehaviour {

    public GameObject canvas1;
    public GameObject canvas2;
    public GameObject EN;
    public GameObject RU;
    /// <summary>
    /// Each language button hides canvas1 and shows only its own panel.
    /// </summary>
    public void ruClicked()
    {
        canvas1.gameObject.SetActive(false);
        RU.gameObject.SetActive(true);
    }
    public void enClicked()
    {
        canvas1.gameObject.SetActive(false);
        EN.gameObject.SetActive(true);
    }
    /// <summary>
    /// Hides both language panels, whichever was shown.
    /// </summary>
    public void starClicked()
    {
        canvas2.gameObject.SetActive(true);
        EN.gameObject.SetActive(false);
        RU.gameObject.SetActive(false);
    }
}

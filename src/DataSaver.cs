/*
 * Holds c and m and keeps them across scene loads, unless the starting scene's name contains Race.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DataSaver : MonoBehaviour
{
    public int c;
    public int m;

    void Awake()
    {
        if (!SceneManager.GetActiveScene().name.Contains("Race"))
        {
            DontDestroyOnLoad(this);
        }
    }
}

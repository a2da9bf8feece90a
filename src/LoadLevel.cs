using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour {

	// Update is called once per frame
	void Update ()
    {

        // Runs every frame until build index 1 replaces this scene.
        SceneManager.LoadScene(1);

    }
}

/*
 * On start, spawns the Resources prefab named Car followed by DataSaver's c, at the position and
 * rotation of the object tagged Anchor.
 */
using UnityEngine;

public class Instantiater : MonoBehaviour {

    GameObject anchor;

    void Start () {
        anchor = GameObject.FindGameObjectWithTag("Anchor");
        Instantiate(Resources.Load("Car" + FindObjectOfType<DataSaver>().c), anchor.transform.position, Quaternion.Euler(anchor.transform.eulerAngles));
	}
}

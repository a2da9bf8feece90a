/*
 * For every contact point on every physics step of a collision, forwards the point and the other
 * object's tag for deformation.
 */
using UnityEngine;

public class HyperTerrain_TerrainController : MonoBehaviour {

    public HyperTerrain hyperTerrain;

    void OnCollisionStay(Collision collision)
    {
        for (int i = 0; i < collision.contacts.Length; i++)
        {
            hyperTerrain.DeformationInPoint(collision.contacts[i].point, collision.gameObject.tag);
        }
    }
}

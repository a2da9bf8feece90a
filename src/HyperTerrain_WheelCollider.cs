/*
 * Each frame, if the wheel touches a collider that has a HyperTerrain_TerrainController and turns
 * faster than deformationRmp, it asks that terrain to deform at the contact point and passes this
 * object's tag.
 */
using UnityEngine;

public class HyperTerrain_WheelCollider : MonoBehaviour
{

    WheelCollider wheelCollider;
    public int deformationRmp = 1000;
    void Start()
    {
            wheelCollider = GetComponent<WheelCollider>();       
    }
	// Update is called once per frame
	void Update () {
        if (wheelCollider == null)
        {
            return;
        }
        WheelHit wheelHit;
        if (wheelCollider.GetGroundHit(out wheelHit))
        {
            var terrain = wheelHit.collider.GetComponent<HyperTerrain_TerrainController>();
            if (terrain != null)
            {
                // Strict comparison: at the default 1000, a wheel at exactly 1000 rpm leaves no
                // mark, and reversing gives negative rpm, so it never deforms.
                if (wheelCollider.rpm > deformationRmp)
                {
                    terrain.hyperTerrain.DeformationInPoint(wheelHit.point, tag);
                }
            }
        }
       
	}
}

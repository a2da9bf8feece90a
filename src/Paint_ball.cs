/*
 * Paints a decal onto whatever this projectile hits, textured with f1 and tinted with color, with
 * each decal's size and spin chosen at random on every hit.
 */
using UnityEngine;
using evteRio;

public class Paint_ball : MonoBehaviour {

	private int frame;
	private Vector3 Direct_VECTOR;
	private Transform trans;
	public Texture2D f1;

	private float time;
	private bool test;

	public Color color = Color.white;

	void Start() {
		trans = transform;
		Direct_VECTOR = trans.position;
		time = Time.time;
	}
	
	void Update() {
		frame ++;
		// The position taken on the second Update replaces the one taken in Start, and LookAt
		// keeps the object pointing at that fixed spot from then on.
		if (frame.Equals(2)) {
			Direct_VECTOR = trans.position;
		}
		trans.LookAt(Direct_VECTOR);
	}
	
	void OnCollisionEnter (Collision collision) {


		ContactPoint contact = collision.contacts[0];
		// Flipping forward turns the object away from that spot before its rotation is passed to
		// the decal; only the first contact point is used.
		trans.forward = -trans.forward;

		UVPaint.Normalized_DeepAlpha(1.0f);
		// Size falls between 1.5 and 3 and spin between 0 and 180 degrees.
		UVPaint.Create(contact.otherCollider.gameObject, contact.point, trans.rotation, f1, 
							UVPaint.DecalColor(color),
							UVPaint.DecalSize(Random.Range(1.5f,3.0f)),
							UVPaint.AngleInDegrees(Random.Range(0.0f,180.0f))
						);
	}
}

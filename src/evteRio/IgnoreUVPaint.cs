/*
 * Empty component; its presence alone on a GameObject serves as a marker.
 */
using UnityEngine;

namespace evteRio {
  public class IgnoreUVPaint : MonoBehaviour {}
}

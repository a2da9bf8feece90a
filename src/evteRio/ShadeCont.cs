/*
 * Holds three shader references, serialized as public fields and set in the Inspector.
 */
using UnityEngine;

namespace evteRio {
  public class ShadeCont : MonoBehaviour {
    public Shader PC;
    public Shader PCTwoSides;
    public Shader RestorePC;
  }
}

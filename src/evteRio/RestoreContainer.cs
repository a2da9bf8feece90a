/*
 * Holds textures on a GameObject: a flat array plus a list of property-name-to-texture maps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace evteRio {
  public class RestoreContainer : MonoBehaviour {
    public Texture[] Textures;
    public List<Dictionary<string, Texture>> Texture_by_Property = new List<Dictionary<string, Texture>>();
  }
}

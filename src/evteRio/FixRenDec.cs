/*
 * On the first application pause or focus callback, finds all loaded Renderers and calls
 * UVPaint.FIX on each one that has a shared material whose main texture is named "TotalRen". Both
 * callbacks run the same scan, and the static Fixed flag lets only the first run do the work.
 */
using System;
using UnityEngine;

namespace evteRio {
  public class FixRenDec : MonoBehaviour {

    /// <summary>
    /// Static, so once any instance finishes a scan, no FixRenDec instance scans again.
    /// </summary>
    public static bool Fixed;

    void OnApplicationPause() {
      if (!Fixed) {
        var All_Renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];

        for (var i = 0; i < All_Renderers.Length; i++) {
          var Fixed_This = false;

          for (var i2 = 0; i2 < All_Renderers[i].sharedMaterials.Length; i2++) {
            // Null materials, untextured materials and other texture names are skipped; once
            // Fixed_This is set, later matches are skipped, so FIX runs at most once per renderer.
            if (All_Renderers[i].sharedMaterials[i2] == null || All_Renderers[i].sharedMaterials[i2].mainTexture == null || !All_Renderers[i].sharedMaterials[i2].mainTexture.name.Equals("TotalRen") || Fixed_This) continue;

            UVPaint.FIX(All_Renderers[i]);

            Fixed_This = true;
          }
        }

        Fixed = true;
      }
    }


    /// <summary>
    /// Same scan as OnApplicationPause.
    /// </summary>
    void OnApplicationFocus() {
      if (!Fixed) {
        var All_Renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];

        for (var i = 0; i < All_Renderers.Length; i++) {
          var Fixed_This = false;

          for (var i2 = 0; i2 < All_Renderers[i].sharedMaterials.Length; i2++) {
            if (All_Renderers[i].sharedMaterials[i2] == null || All_Renderers[i].sharedMaterials[i2].mainTexture == null || !All_Renderers[i].sharedMaterials[i2].mainTexture.name.Equals("TotalRen") || Fixed_This) continue;

            UVPaint.FIX(All_Renderers[i]);

            Fixed_This = true;
          }
        }

        Fixed = true;
      }
    }
  }
}

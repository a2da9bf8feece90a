using System.Collections.Generic;
using UnityEngine;

namespace evteRio {
  /// <summary>
  /// Paints decals into the main texture of a renderer, at the texel that its mesh's UVs give
  /// under a point.
  /// </summary>
  public static class UVPaint {

    /// <summary>
    /// One setting for Create; what no setting gives stays white, 1 world unit, 0 degrees.
    /// </summary>
    public class Setting {
      internal Color? Color;
      internal float? Size, Angle;
    }

    static float Deep_Alpha = 1;

    /// <summary>
    /// Strength, 0 to 1, of the Creates that follow.
    /// </summary>
    public static void Normalized_DeepAlpha(float alpha) {
      Deep_Alpha = Mathf.Clamp01(alpha);
    }

    public static Setting DecalColor(Color color) {
      return new Setting { Color = color };
    }

    public static Setting DecalSize(float size) {
      return new Setting { Size = size };
    }

    public static Setting AngleInDegrees(float angle) {
      return new Setting { Angle = angle };
    }

    /// <summary>
    /// Paints the decal, centred where the line through point along rotation's forward crosses
    /// the target's mesh nearest to point.
    /// </summary>
    public static void Create(GameObject target, Vector3 point, Quaternion rotation, Texture2D decal, params Setting[] settings) {
      var color = Color.white;
      float size = 1, angle = 0;
      foreach (var setting in settings) {
        color = setting.Color ?? color;
        size = setting.Size ?? size;
        angle = setting.Angle ?? angle;
      }

      var ren = target.GetComponent<Renderer>();
      var filter = target.GetComponent<MeshFilter>();
      if (target.GetComponent<IgnoreUVPaint>() != null || ren == null || filter == null || filter.sharedMesh == null) return;

      FIX(ren);
      var tex = ren.sharedMaterials.Length > 0 && ren.sharedMaterials[0] != null ? ren.sharedMaterials[0].mainTexture as Texture2D : null;
      if (tex == null) return;

      var mesh = filter.sharedMesh;
      var direction = rotation * Vector3.forward;
      float nearest = float.MaxValue, texelsPerUnit = 0;
      var uv = new Vector2();

      for (var t = 0; t < mesh.triangles.Length; t += 3) {
        int i0 = mesh.triangles[t], i1 = mesh.triangles[t + 1], i2 = mesh.triangles[t + 2];
        var a = target.transform.TransformPoint(mesh.vertices[i0]);
        Vector3 e1 = target.transform.TransformPoint(mesh.vertices[i1]) - a, e2 = target.transform.TransformPoint(mesh.vertices[i2]) - a;
        var normal = Vector3.Cross(e1, e2);
        var facing = Vector3.Dot(direction, normal);
        if (facing == 0) continue;

        // Where the line meets the triangle's plane, and that point's barycentric coordinates.
        var along = Vector3.Dot(a - point, normal) / facing;
        var fromA = point + direction * along - a;
        var area2 = Vector3.Dot(normal, normal);
        var u = Vector3.Dot(Vector3.Cross(fromA, e2), normal) / area2;
        var v = Vector3.Dot(Vector3.Cross(e1, fromA), normal) / area2;
        if (u < 0 || v < 0 || u + v > 1 || System.Math.Abs(along) >= nearest) continue;

        nearest = System.Math.Abs(along);
        Vector2 uv0 = mesh.uv[i0], d1 = mesh.uv[i1] - uv0, d2 = mesh.uv[i2] - uv0;
        uv = uv0 + d1 * u + d2 * v;
        var texelArea = System.Math.Abs(d1.x * d2.y - d1.y * d2.x) * tex.width * tex.height;
        texelsPerUnit = Mathf.Sqrt(texelArea / normal.magnitude);
      }
      if (nearest == float.MaxValue) return;

      // Each texel of the square around the centre is turned back by the angle into the decal.
      float half = size * texelsPerUnit / 2, cx = uv.x * tex.width, cy = uv.y * tex.height;
      float cos = Mathf.Cos(angle * Mathf.Deg2Rad), sin = Mathf.Sin(angle * Mathf.Deg2Rad);
      var reach = (int)(half * 1.5f) + 1;
      for (var y = (int)cy - reach; y <= cy + reach; y++) {
        for (var x = (int)cx - reach; x <= cx + reach; x++) {
          if (x < 0 || y < 0 || x >= tex.width || y >= tex.height) continue;
          float ox = x + 0.5f - cx, oy = y + 0.5f - cy;
          var du = (ox * cos + oy * sin) / (2 * half) + 0.5f;
          var dv = (oy * cos - ox * sin) / (2 * half) + 0.5f;
          if (du < 0 || dv < 0 || du >= 1 || dv >= 1) continue;

          var paint = decal.GetPixel((int)(du * decal.width), (int)(dv * decal.height)) * color;
          tex.SetPixel(x, y, Color.Lerp(tex.GetPixel(x, y), paint, paint.a * Deep_Alpha));
        }
      }
      tex.Apply();
    }

    /// <summary>
    /// Gives the renderer its own copies of its materials and their main textures, named
    /// TotalRen, keeping the originals in a RestoreContainer; once a renderer.
    /// </summary>
    public static void FIX(Renderer ren) {
      if (ren.GetComponent<RestoreContainer>() != null) return;

      var container = ren.gameObject.AddComponent<RestoreContainer>();
      var shade = Object.FindObjectOfType<ShadeCont>();
      var originals = new List<Texture>();
      var materials = ren.sharedMaterials;

      for (var i = 0; i < materials.Length; i++) {
        var original = materials[i] == null ? null : materials[i].mainTexture as Texture2D;
        if (original == null) continue;

        var copy = new Texture2D(original.width, original.height) { name = "TotalRen" };
        copy.SetPixels(original.GetPixels());
        copy.Apply();
        originals.Add(original);
        container.Texture_by_Property.Add(new Dictionary<string, Texture> { { "_MainTex", original } });
        materials[i] = new Material(materials[i]) { mainTexture = copy };
        if (shade != null && shade.PC != null) materials[i].shader = shade.PC;
      }
      container.Textures = originals.ToArray();
      ren.sharedMaterials = materials;
    }
  }
}

/*
 * Lowers a grid of Unity terrains where tagged objects touch them. A contact point becomes global
 * heightmap sample coordinates, a square stamp sized by the object's tag is built, and
 * SetHeightmap splits that stamp across every tile it overlaps. Each sample's dent is scaled by
 * the opacity configured for the splat layer that dominates at that spot. Tiles sit in one flat
 * array, found by row times amountTerrain plus column.
 */
using UnityEngine;
using System;
[Serializable]
public class SettingTexture
{
    public Texture2D texture;
    public float opacity;
    /// <summary>
    /// The default of -1 matches no splat layer, because lookups compare this value against layer
    /// indices that start at 0.
    /// </summary>
    public int textureID = -1;
}
[Serializable]
public class SettingTag
{
    public string tag = "Untagged";
    public int size;
}
public class HyperTerrain : MonoBehaviour {
    public Terrain[] terrain;
    /// <summary>
    /// Filled in Awake with each tile's starting height per sample, indexed by tile, x and y.
    /// </summary>
    float[,,] startHeightmaps;
    public int amountTerrain = 4;
    public int sizeTerrain = 64;
    public int maxHeightTerrain = 600;
    public int heightmapResolution = 129;
    public SettingTexture[] settingTexture   = new SettingTexture[0];
    public SettingTag[] settingTag =  new SettingTag[0];
    void Awake()
    {
        startHeightmaps = new float[terrain.Length, heightmapResolution,heightmapResolution];
        for (int i = 0; i < terrain.Length; i++)
        {
            for (int x = 0; x < heightmapResolution; x++)
            {
                for (int y = 0; y < heightmapResolution; y++)
                {
                    startHeightmaps[i, x, y] = terrain[i].terrainData.GetHeight(x, y);
                }
            }
        }
    }
    /// <summary>
    /// Out-of-grid coordinates return null, so callers can skip missing neighbours.
    /// </summary>
    Terrain GetTerrain(int X,int Y)
    {
        if (X < amountTerrain && X >= 0 && Y < amountTerrain && Y >= 0)
            return terrain[X * amountTerrain + Y];
        else
            return null;
    }
    /// <summary>
    /// Linear search that returns the first entry whose textureID equals the splat layer index, or
    /// null if none does.
    /// </summary>
    SettingTexture GetSettingTexture(int ID)
    {
        for(int i = 0; i < settingTexture.Length; i++)
        {
            if(ID == settingTexture[i].textureID)
            {
                return settingTexture[i];
            }
        }
        return null;
    }
    public void SetHeightmap(int x, int y, float[,] hmap)
    {
        // The start and end tile indices on each axis. For example, x=120 with a 20-wide stamp and
        // resolution 129 touches tiles 0 and 1.
        int sX = x / heightmapResolution;
        int sY = y / heightmapResolution;
        int eX = (x + hmap.GetLength(0)) / heightmapResolution;
        int eY = (y + hmap.GetLength(1)) / heightmapResolution;
        for (int i = sX; i <= eX; i++)
        {
            for (int j = sY; j <= eY; j++)
            {
                // Local start and end of the stamp inside tile (i, j), clamped to the tile. In the
                // example, tile 0 covers 120..129 and tile 1 covers 0..11.
                int dX = Mathf.Clamp(x - i * heightmapResolution, 0, heightmapResolution);
                int dY = Mathf.Clamp(y - j * heightmapResolution, 0, heightmapResolution);
                int sdX = Mathf.Clamp(x + hmap.GetLength(0) - i * heightmapResolution, 0, heightmapResolution);
                int sdY = Mathf.Clamp(y + hmap.GetLength(0) - j * heightmapResolution, 0, heightmapResolution);

                if (GetTerrain(j, i) == null)
                    continue;

                // Alphamap samples per heightmap step. For example, a 512-wide alphamap with
                // resolution 129 gives 512/128 = 4.
                int TalphaRes = GetTerrain(j, i).terrainData.alphamapWidth / (heightmapResolution - 1);

                // Unity's height and alpha arrays are indexed [row, column], so the API's x offset
                // comes from the column index. The last height sample maps one past the
                // alphamap's end, so it reads the alphamap's last sample.
                int dXTAL = Mathf.Clamp(dY * TalphaRes, 0, GetTerrain(j, i).terrainData.alphamapWidth - 1);
                int dYTAL = Mathf.Clamp(dX * TalphaRes, 0, GetTerrain(j, i).terrainData.alphamapWidth - 1);

                int edXTAL = Mathf.Clamp((sdY - dY) * TalphaRes, 0, GetTerrain(j, i).terrainData.alphamapWidth - dXTAL);
                int edYTAL = Mathf.Clamp((sdX - dX) * TalphaRes, 0, GetTerrain(j, i).terrainData.alphamapWidth - dYTAL);

                if (i < amountTerrain && j < amountTerrain && dXTAL + edXTAL <= GetTerrain(j, i).terrainData.alphamapWidth && dYTAL + edYTAL <= GetTerrain(j, i).terrainData.alphamapWidth)
                {
                    float[,] oHTmap = GetTerrain(j, i).terrainData.GetHeights(dY,dX,sdY - dY,sdX - dX);
                    float[,,] oATmap = GetTerrain(j, i).terrainData.GetAlphamaps(dXTAL, dYTAL, edXTAL, edYTAL);
                    int texcount = GetTerrain(j, i).terrainData.splatPrototypes.Length;

                    // Offset into hmap where this tile's part begins. The -1 makes tiles share
                    // their border sample: in the example, hmap index 8 maps to tile 0's local 128
                    // and to tile 1's local 0.
                    int hmposX = Mathf.Clamp((i * heightmapResolution-x) - 1, 0, hmap.GetLength(0));
                    int hmposY = Mathf.Clamp((j * heightmapResolution - y) - 1, 0, hmap.GetLength(1));
                    for (int w = hmposX; w < hmposX + oHTmap.GetLength(0); w++)
                    {
                        for (int h = hmposY; h < hmposY + oHTmap.GetLength(1); h++)
                        { 
                            int currenttexid = 0;
                            float maxAlphaTex = 0.0f;
                            // Finds the layer with the highest alpha at the alpha sample under
                            // this height sample. Ties keep the lower index.
                            for (int tx = 0; tx < texcount; tx++)
                            {
                                if (oATmap[Mathf.Clamp((w - hmposX) * TalphaRes, 0, edYTAL - 1), Mathf.Clamp((h - hmposY) * TalphaRes, 0, edXTAL - 1), tx] > maxAlphaTex)
                                {
                                    maxAlphaTex = oATmap[Mathf.Clamp((w - hmposX) * TalphaRes, 0, edYTAL - 1), Mathf.Clamp((h - hmposY) * TalphaRes, 0, edXTAL - 1), tx];
                                    currenttexid = tx;
                                }                                    
                            }
                            SettingTexture texSettings = GetSettingTexture(currenttexid);
                            // Heights from GetHeights are normalised, so the stamp value times
                            // opacity is taken off in that 0–1 range.
                            oHTmap[w - hmposX, h - hmposY] -=  hmap[w,h] * texSettings.opacity;
                        }
                    }
                    GetTerrain(j, i).terrainData.SetHeights(dY, dX, oHTmap);
                }

            }
        }
    }
    public void  DeformationInPoint(Vector3 pos, string tag)
    {
        Vector3 dif = pos - gameObject.transform.position;
        for(int i = 0; i < settingTag.Length; i++)
        {
            if(settingTag[i].tag == tag)
            {
                float[,] hmap = new float[settingTag[i].size,settingTag[i].size];
                
                for (int x = 0; x < settingTag[i].size; x++)
                {
                    for (int y = 0; y < settingTag[i].size; y++)
                    {
                        hmap[x, y] = 1f;
                    }
                }				
				// The world offset is scaled from units to samples, with z giving the first index.
				// For example, 10 units with size 64 and resolution 129 gives (int)20.15 = 20.
				int ddx = (int)(dif.z * heightmapResolution / sizeTerrain);
					int ddy = (int)(dif.x * heightmapResolution / sizeTerrain);
				SetHeightmap(ddx, ddy, hmap);
				
                // Only the first entry with a matching tag is applied.
                break;
            } 
        }
    }
}

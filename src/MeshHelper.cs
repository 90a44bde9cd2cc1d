/*
 * Fills every vertex color of a mesh with one color, creating a per-vertex color array when the
 * mesh has none.
 */
using UnityEngine;

public static class MeshHelper
{
    public static void SetColor(Color pColor, ref Mesh pMesh)
    {
        Color[] colors = pMesh.colors;
        if (colors.Length <= 0)
        {
            colors = new Color[pMesh.vertices.Length];
        }

        for (int index = 0; index < colors.Length; ++index)
        {
            colors[index] = pColor;
        }

        pMesh.colors = colors;
    }
}

/*
 * Builds a flat ribbon mesh along a list of world-space points on each UpdateTrail call, with
 * width and color interpolated from start to end values. Each point gives two vertices, offset
 * along the object's right axis and converted into local space. Neighbouring pairs of vertices
 * form quads. Fewer than two points leave the mesh empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(MeshFilter))]
public class FlatLineRenderer : MonoBehaviour
{
    public Color startColor = Color.white;
    public Color endColor = new Color(1, 1, 1, 0);

    public float startWidth;
    public float endWidth;

    Vector3 position;
    float now;
    TronTrailSection currentSection;

    Matrix4x4 localSpaceTransform;

    List<TronTrailSection> sections = new List<TronTrailSection>();

    Mesh mesh;
    Vector3[] vertices;
    Color[] colors;
    Vector2[] uv;

    MeshRenderer meshRenderer;
    Material trailMaterial;

    void Awake()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        // filter.mesh gives this renderer its own mesh instance, so rebuilding it leaves any
        // shared mesh asset unchanged.
        mesh = filter.mesh;
        meshRenderer = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
        trailMaterial = meshRenderer.material;

    }

    public void UpdateTrail(List<Vector3> linePoints)
    {
        // Clearing first lets the vertex count shrink without old triangle indices pointing past
        // the new arrays.
        mesh.Clear();

        sections.Clear();
        for (int i = 0; i < linePoints.Count; i++)
        {
            sections.Add(new TronTrailSection(linePoints[i], 1f));
        }

        if (sections.Count < 2)
            return;

        vertices = new Vector3[sections.Count * 2];
        colors = new Color[sections.Count * 2];
        uv = new Vector2[sections.Count * 2];

        currentSection = sections[0];

        localSpaceTransform = transform.worldToLocalMatrix;

        for (int i = 0; i < sections.Count; i++)
        {
            // With 5 points perc runs 0, 0.2, 0.4, 0.6, 0.8, so the last point gets 80% of the way
            // to the end width and color.
            float perc = i / (float)(sections.Count);
            float width = Mathf.Lerp(startWidth, endWidth, perc);

            currentSection = sections[i];

            // The first pair gets u = 0 and every later pair u = 1, since Clamp01 of a large
            // number is 1.
            float uvround = 0;
            if (i != 0)
                uvround = Mathf.Clamp01(1000000);

            vertices[i * 2] = localSpaceTransform.MultiplyPoint(currentSection.point - transform.right * width * 0.5f);
            vertices[i * 2 + 1] = localSpaceTransform.MultiplyPoint(currentSection.point + transform.right * width * 0.5f);
            uv[i * 2] = new Vector2(uvround, 0);
            uv[i * 2 + 1] = new Vector2(uvround, 1);

            Color c = Color.Lerp(startColor, endColor, perc);

            colors[i * 2] = c;
            colors[i * 2 + 1] = c;
        }

        // n points give n - 1 quads of two triangles each, so 4 points give 18 indices; quad i
        // uses vertices 2i to 2i + 3.
        int[] trailTriangles = new int[(sections.Count - 1) * 2 * 3];
        for (int i = 0; i < (trailTriangles.Length / 6); i++)
        {
            trailTriangles[i * 6] = (i * 2);
            trailTriangles[i * 6 + 1] = (i * 2) + 1;
            trailTriangles[i * 6 + 2] = (i * 2) + 2;

            trailTriangles[i * 6 + 3] = (i * 2) + 2;
            trailTriangles[i * 6 + 4] = (i * 2) + 1;
            trailTriangles[i * 6 + 5] = (i * 2) + 3;
        }

        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.uv = uv;
        mesh.triangles = trailTriangles;
    }
}

class TronTrailSection
{
    public Vector3 point;
    public Vector3 upDir;
    public float time;

    public TronTrailSection()
    {

    }
    public TronTrailSection(Vector3 p, float t)
    {
        point = p;
        time = t;
    }
}

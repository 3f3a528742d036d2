/*
 * Draws an editor-only box gizmo around the mesh of this object's MeshFilter, raised by
 * additionalHeight. It also links scene objects of this type into a chain. On Start, an object
 * marked startNode calls CalculatePath on itself. That sorts every CustomMeshBoundingBox by
 * distance from it and fills Neighborhoods with forward and backward links in that order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class CustomMeshBoundingBox : MonoBehaviour
{
    public bool drawGizmos = true;
    public bool drawSolidBox = true;
    public bool drawWiredBox = true;
    public float additionalHeight = 1;
    public Color cubeColor = new Color(0, 1, 0, 0.15f);

    private MeshFilter _meshFilter;
    private Transform _transform;

    static Material lineMaterial;

    [System.Serializable]
    public class Neighborhood
    {
        public Transform transform;
        public Transform transformForward;
        public Transform transformBackward;
    }
    public List<Neighborhood> Neighborhoods;

    public bool startNode;

    public void CalculatePath(Transform firstNeighbor)
    {
        // A list with two or more entries counts as already built, so the chain is made once per
        // start node.
        if (Neighborhoods != null && Neighborhoods.Count > 1)
        {
            return;
        }
        // The order is by straight-line distance from the start node: with nodes A, B and C at 0,
        // 2 and 5 units, B points back to A and forward to C, and C's forward is null.
        Component[] orderedComponents = FindObjectsOfType(typeof(CustomMeshBoundingBox)).Cast<Component>().OrderBy(t => Vector3.Distance(firstNeighbor.position, t.transform.position)).ToArray();
        int count = orderedComponents.Length;
        for (int v = 0; v < count; v++)
        {
            if (v == 0)
            {
                // The nearest object is normally the start node itself at distance zero, so the
                // chain continues with the second nearest, if there is one.
                Neighborhoods.Add(new Neighborhood() { transform = firstNeighbor, transformForward = count > 1 ? orderedComponents[1].transform : null });
            }
            else
            {
                Neighborhoods.Add(new Neighborhood() { transform = orderedComponents[v].transform, transformForward = v < count - 1 ? orderedComponents[v + 1].transform : null, transformBackward = orderedComponents[v - 1].transform });
            }
        }
    }

    void Start()
    {
        if (startNode)
        {
            CalculatePath(transform);
        }
    }

    static void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
                                        "SubShader { Pass { " +
                                        "    Blend SrcAlpha OneMinusSrcAlpha " +
                                        "    ZWrite Off Cull Off Fog { Mode Off } " +
                                        "    BindChannels {" +
                                        "      Bind \"vertex\", vertex Bind \"color\", color }} } }");
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    void OnDrawGizmos()
    {
        if (!drawGizmos)
        {
            return;
        }
        if (Application.isPlaying)
        {
            return;
        }
        if (_meshFilter == null)
        {
            _meshFilter = GetComponent<MeshFilter>();
        }
        if (_meshFilter == null)
        {
            return;
        }
        if (_transform == null)
        {
            _transform = transform;
        }

        // The bounds corners go through TransformPoint, so the red min and green max spheres sit
        // in world space, and the extra height is added in world units.
        var bounds = _meshFilter.sharedMesh.bounds;
        var min = _transform.TransformPoint(bounds.min);
        var max = _transform.TransformPoint(bounds.max);

        max.y += additionalHeight;

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(min, 0.025f);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(max, 0.025f);

        Gizmos.color = cubeColor;
        // The scale stays one here because the size below already carries lossyScale.
        Gizmos.matrix = Matrix4x4.TRS(_transform.TransformPoint(bounds.center), _transform.rotation, Vector3.one);

        var extents = Vector3.Scale(bounds.extents * 2, _transform.lossyScale);
        extents.y += additionalHeight;

        if (drawSolidBox)
        {
            // The centre is lifted by half the extra height so only the top grows: extents 0.5,
            // lossyScale 2 and additionalHeight 1 give a size of (2, 3, 2) centred 0.5 up.
            Gizmos.DrawCube(new Vector3(0, additionalHeight * 0.5f, 0), extents);
        }

        if (drawWiredBox)
        {
            Gizmos.DrawWireCube(new Vector3(0, additionalHeight * 0.5f, 0), extents);
        }

        // Reset so that later gizmos are not drawn with this matrix and colour.
        Gizmos.matrix = Matrix4x4.identity;
        Gizmos.color = Color.white;
    }
}

/*
 * Draws a translucent sphere gizmo at this object's position so path points show in the Scene
 * view.
 */
using UnityEngine;

public class PathPointsVisualizator : MonoBehaviour
{
    Transform _transform;
    public float markerSize = 0.1f;
    public Color markerColor = new Color(0,1,0,.15f);

	public void OnDrawGizmos()
	{
        // Caches the Transform on the first draw.
        if (_transform == null)
            _transform = transform;

        Gizmos.color = markerColor;
	    Gizmos.DrawSphere(_transform.position, markerSize);
		Gizmos.color = Color.white;
	}


}

/*
 * Orbit-style rig: this transform is a pivot moved over the ground, and the child Camera sits on a
 * path through Heights at fraction Height, always looking at the pivot. In play mode three
 * coroutines run independently: left-button drag pans the pivot inside DragLimit, right-button
 * vertical motion changes Height, and right-button horizontal motion turns the pivot about Y.
 * ExecuteInEditMode lets Update and the gizmos run in the editor for previewing placement, while
 * the coroutines start only while playing. A press is ignored when XGUIGlobal.MouseOverGUI is true
 * at that moment.
 */
using System.Collections;

using UnityEngine;

[ExecuteInEditMode]
public class SceneCamera : MonoBehaviour
{
    public Camera Camera;
    public Vector3[] Heights;
    [Range(0f, 1f)]
    public float Height = 0.5f;
    public float HeightSpeed = 1f;
    public float HeightDamping = 1f;
    public float TurnSpeed = 1f;
    public float TurnDamping = 1f;
    public float InertionForce = 1f;
    public float InertionDamping = 1f;
    public float InertionLerpDamping = 1f;
    /// <summary>
    /// The rect's x and y map to world x and z; the default spans -50 to 50 on both axes.
    /// </summary>
    public Rect DragLimit = new Rect(-50f, -50f, 100f, 100f);

    void Start()
    {
        if(Application.isPlaying)
        {
            StartCoroutine("CameraDragRoutine");
            StartCoroutine("CameraHeightRoutine");
            StartCoroutine("CameraTurnRoutine");
        }
    }

    void Update()
    {
        // With two or more points iTween.PointOnPath interpolates along the path at Height; an
        // empty array leaves the camera where it is.
        if(Heights.Length > 1)
        {
            Camera.transform.localPosition = iTween.PointOnPath(Heights, Height);
        }
        else if(Heights.Length == 1)
        {
            Camera.transform.localPosition = Heights[0];
        }

        // Looking at the pivot each frame keeps it centred as the height point moves.
        Camera.transform.LookAt(transform);
    }

    IEnumerator CameraDragRoutine()
    {
        // Panning projects the mouse onto the horizontal plane at y = 0.
        Plane raycastPlane = new Plane(Vector3.up, Vector3.zero);
        Vector3 point0 = Vector3.zero;
        Vector3 point1 = Vector3.zero;
        Vector3 inertion = Vector3.zero;
        Vector3 lastPosition = transform.position;

        while(Application.isPlaying)
        {
            bool dragCancelled = false;

            if(XGUIGlobal.MouseOverGUI == false && Input.GetMouseButtonDown(0))
            {
                Vector2 startMousePosition = Input.mousePosition;
                // A 20 by 20 pixel dead zone around the press point: dragging starts only after
                // the mouse leaves it, so a plain click does not move the camera.
                Rect mouseMinRect = new Rect(startMousePosition.x - 10f, startMousePosition.y - 10f, 20f, 20f);
                bool dragValid = false;
                while(Input.GetMouseButton(0))
                {
                    while(dragValid == false && mouseMinRect.Contains(Input.mousePosition))
                    {
                        yield return null;

                        // disallow to drag if a mouse button is up
                        if(Input.GetMouseButtonUp(0))
                        {
                            // Releasing inside the dead zone cancels the drag and also skips this
                            // frame's easing step.
                            dragCancelled = true;
                            break;
                        }
                    }

                    if(dragCancelled)
                    {
                        break;
                    }

                    // On the first frame past the dead zone the grab point is reset to the current
                    // hit, so the pivot does not jump by the distance crossed in the dead zone.
                    if(dragValid == false)
                    {
                        inertion = Vector3.zero;
                        lastPosition = transform.position;

                        Ray ray = Camera.ScreenPointToRay(Input.mousePosition);
                        float enter;
                        if(raycastPlane.Raycast(ray, out enter))
                        {
                            point1 = point0 = ray.GetPoint(enter);
                        }

                        dragValid = true;
                    }

                    Ray ray2 = Camera.ScreenPointToRay(Input.mousePosition);
                    float enter2;
                    if(raycastPlane.Raycast(ray2, out enter2))
                    {
                        point1 = ray2.GetPoint(enter2);
                    }

                    // point0 is the previous ground hit; shifting the pivot by point0 minus point1
                    // keeps the grabbed ground point under the cursor.
                    Vector3 deltaPos = point0 - point1;
                    transform.position = CalculateLimits(transform.position + deltaPos);
                    lastPosition = transform.position;

                    // The pivot has just moved, so the same mouse position now hits different
                    // ground; sampling point0 again makes the next frame measure only new mouse
                    // motion.
                    Ray ray3 = Camera.ScreenPointToRay(Input.mousePosition);
                    float enter3;
                    if(raycastPlane.Raycast(ray3, out enter3))
                    {
                        point0 = ray3.GetPoint(enter3);
                    }

                    yield return null;
                }
            }

            if(dragCancelled == false)
            {
                // Between drags the pivot eases toward lastPosition plus inertion at rate
                // deltaTime times InertionDamping, clamped to the limits.
                transform.position = CalculateLimits( Vector3.Lerp( transform.position, lastPosition + inertion, Time.deltaTime * InertionDamping ) );
            }

            yield return null;
        }
    }

    IEnumerator CameraHeightRoutine()
    {
        float targetHeight = Height;
        float deltaY = 0f;

        while(Application.isPlaying)
        {
            if(XGUIGlobal.MouseOverGUI == false && Input.GetMouseButtonDown(1))
            {
                deltaY = Input.mousePosition.y;

                while(Input.GetMouseButton(1))
                {
                    // Pixel change since the last frame; moving up 50 px with HeightSpeed 0.01
                    // raises the target by 0.5, clamped to 0..1.
                    deltaY = Input.mousePosition.y - deltaY;
                    targetHeight = Mathf.Clamp01(targetHeight + deltaY * HeightSpeed);
                    deltaY = Input.mousePosition.y;

                    // Height follows the target exponentially; Lerp clamps its factor to 1, so a
                    // large damping snaps straight to it.
                    Height = Mathf.Lerp(Height, targetHeight, Time.deltaTime * HeightDamping);

                    yield return null;
                }
            }

            Height = Mathf.Lerp(Height, targetHeight, Time.deltaTime * HeightDamping);

            yield return null;
        }
    }

    IEnumerator CameraTurnRoutine()
    {
        Vector3 rotation = transform.eulerAngles;
        float targetAngle = rotation.y;
        float deltaX = 0f;

        while(Application.isPlaying)
        {
            // Shares the right button with CameraHeightRoutine, so one drag changes height and
            // turn together.
            if(XGUIGlobal.MouseOverGUI == false && Input.GetMouseButtonDown(1))
            {
                deltaX = Input.mousePosition.x;

                while(Input.GetMouseButton(1))
                {
                    deltaX = Input.mousePosition.x - deltaX;
                    // The target angle is not wrapped; while held, plain Lerp follows it, and
                    // after release LerpAngle goes by the shortest way modulo 360.
                    targetAngle += deltaX * TurnSpeed;
                    deltaX = Input.mousePosition.x;

                    rotation.y = Mathf.Lerp(rotation.y, targetAngle, Time.deltaTime * TurnDamping);
                    transform.eulerAngles = rotation;

                    yield return null;
                }
            }

            rotation.y = Mathf.LerpAngle(rotation.y, targetAngle, Time.deltaTime * TurnDamping);
            transform.eulerAngles = rotation;

            yield return null;
        }
    }

    /// <summary>
    /// Clamps x to the rect's x range and z to its y range, leaving y untouched; with the default
    /// rect (70, 0, -60) becomes (50, 0, -50).
    /// </summary>
    private Vector3 CalculateLimits(Vector3 v)
    {
        if(v.x < DragLimit.x)
        {
            v.x = DragLimit.x;
        }
        else if(v.x > DragLimit.xMax)
        {
            v.x = DragLimit.xMax;
        }

        if(v.z < DragLimit.y)
        {
            v.z = DragLimit.y;
        }
        else if(v.z > DragLimit.yMax)
        {
            v.z = DragLimit.yMax;
        }

        return v;
    }

    void OnDrawGizmos()
    {
        // Only the pivot's yaw is applied to the local Heights points, matching how the path is
        // drawn in world space.
        Quaternion rot = Quaternion.AngleAxis(transform.eulerAngles.y, Vector3.up);
        Vector3 pos = transform.position;

        Gizmos.color = new Color(1f, 0f, 0f);
        Gizmos.DrawWireSphere(transform.position, 0.2f);

        if(Application.isPlaying == false)
        {
            if(Heights.Length > 0)
            {
                Gizmos.color = new Color(1f, 0.6f, 0f);
                foreach(Vector3 height in Heights)
                {
                    Gizmos.DrawWireSphere(pos + rot * height, 0.25f);
                }
            }

            if(Heights.Length > 1)
            {
                float delta = 0.02f;
                Gizmos.color = new Color(1f, 0.75f, 0f);
                // Draws the path as short segments 0.02 apart in path fraction.
                for(float i = delta;i <= 1f;i += delta)
                {
                    Gizmos.DrawLine(pos + rot * iTween.PointOnPath(Heights, i - delta), pos + rot * iTween.PointOnPath(Heights, i));
                }
            }
        }

        // The DragLimit outline is drawn just above the ground at y = 0.1 so it stays visible.
        Vector3 p0 = new Vector3(DragLimit.x, 0.1f, DragLimit.y);
        Vector3 p1 = new Vector3(DragLimit.x, 0.1f, DragLimit.yMax);
        Vector3 p2 = new Vector3(DragLimit.xMax, 0.1f, DragLimit.yMax);
        Vector3 p3 = new Vector3(DragLimit.xMax, 0.1f, DragLimit.y);

        Gizmos.color = new Color(1f, 0.3f, 0f);
        Gizmos.DrawLine(p0, p1);
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p0);
    }
}

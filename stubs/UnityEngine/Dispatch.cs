// Part of the stand-in for the Unity engine: per-frame mouse, trigger and visibility messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Dispatch
    {
        static Collider _hover, _pressed;
        static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            _hover = _pressed = null;
            _touching.Clear();
        }

        static void Send(Component c, string message, object arg = null)
        {
            if (Object.IsAlive(c)) Messages.Send(new[] { c.gameObject }, message, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>OnMouseEnter/Over/Exit for the collider under the pointer (Camera.main), OnMouseDown on a press over it,
        /// OnMouseDrag each later frame while held, OnMouseUp to the pressed one on release, and OnMouseUpAsButton when
        /// released over that same one.</summary>
        internal static void Mouse()
        {
            Camera cam = Camera.main;
            Collider hit = null;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit h, cam.farClipPlane)) hit = h.collider;
            if (!Object.IsAlive(_hover)) _hover = null;
            if (!Object.IsAlive(_pressed)) _pressed = null;
            if (_hover != hit)
            {
                if (_hover != null) Send(_hover, "OnMouseExit");
                _hover = hit;
                if (hit != null) Send(hit, "OnMouseEnter");
            }
            if (hit != null) Send(hit, "OnMouseOver");
            bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
            if (_pressed != null && !down && Input.GetMouseButton(0)) Send(_pressed, "OnMouseDrag");
            if (down && hit != null)
            {
                _pressed = hit;
                Send(hit, "OnMouseDown");
            }
            if (up && _pressed != null)
            {
                Collider p = _pressed;
                _pressed = null;
                Send(p, "OnMouseUp");
                if (p == hit) Send(p, "OnMouseUpAsButton");
            }
        }

        /// <summary>OnTriggerEnter/Exit(Collider) to both objects when boxes start/stop touching and one is a trigger.</summary>
        internal static void Triggers()
        {
            Collider[] cs = Physics.LiveColliders().ToArray();
            Bounds[] bs = cs.Select(c => c.bounds).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Length; i++)
                for (int j = i + 1; j < cs.Length; j++)
                    if ((cs[i].isTrigger || cs[j].isTrigger) && cs[i].gameObject != cs[j].gameObject && bs[i].Intersects(bs[j]))
                        now.Add(cs[i].GetInstanceID() < cs[j].GetInstanceID() ? (cs[i], cs[j]) : (cs[j], cs[i]));
            foreach (var p in now.Where(p => !_touching.Contains(p)).ToArray())
            {
                Send(p.Item1, "OnTriggerEnter", p.Item2);
                Send(p.Item2, "OnTriggerEnter", p.Item1);
            }
            foreach (var p in _touching.Where(p => !now.Contains(p)).ToArray())
            {
                Send(p.Item1, "OnTriggerExit", p.Item2);
                Send(p.Item2, "OnTriggerExit", p.Item1);
            }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        /// <summary>OnBecameVisible/OnBecameInvisible when a renderer enters/leaves every enabled camera's frustum
        /// (renderers start invisible, so only becoming visible is sent first).</summary>
        internal static void Visibility()
        {
            Plane[][] frusta = Camera.allCameras.Select(c => c.FrustumPlanes()).ToArray();
            foreach (Renderer r in Engine.Components.OfType<Renderer>().ToArray())
            {
                if (r._destroyed || !r.gameObject.inScene) continue;
                bool visible = r.enabled && r.gameObject.activeInHierarchy && frusta.Any(f => GeometryUtility.TestPlanesAABB(f, r.bounds));
                r.isVisible = visible;
                if (visible == r._visibleSent) continue;
                r._visibleSent = visible;
                Send(r, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }
}

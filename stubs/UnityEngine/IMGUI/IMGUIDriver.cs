// Part of the stand-in for the Unity engine: runs OnGUI once per GUI event of the frame.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class IMGUIDriver
    {
        // Control-id base per behaviour, kept for good so ids stay the same from frame to frame.
        static readonly Dictionary<MonoBehaviour, int> _idBases =
            new Dictionary<MonoBehaviour, int>(ReferenceEqualityComparer.Instance);
        const int IdsPerBehaviour = 1 << 16;

        // Pointer (screen pixels, top-left origin) and the buttons held, carried across frames.
        static Vector2 _mouse;
        static bool _mouseKnown;
        static int _held;

        /// <summary>Called once per frame by the frame loop: Layout, one event per Input.FrameEvents
        /// entry, then Repaint; each goes to every behaviour in order with the GUI state reset.</summary>
        internal static void RunOnGUI(IList<MonoBehaviour> behaviours, System.Action<MonoBehaviour> callOnGUI)
        {
            if (!_mouseKnown)
            {
                _mouse = ToTopLeft(Input.mousePosition);
                _mouseKnown = true;
            }
            List<Event> events = new List<Event> { Make(EventType.Layout) };
            foreach (InputEvent ie in Input.FrameEvents) events.Add(Convert(ie));
            events.Add(Make(EventType.Repaint));

            MonoBehaviour[] list = new MonoBehaviour[behaviours.Count];
            behaviours.CopyTo(list, 0);
            foreach (Event e in events)
            {
                if (e.type == EventType.Repaint) GUIDrawList.Items.Clear();
                foreach (MonoBehaviour b in list)
                {
                    if (b == null || (e.type == EventType.Layout && !b.useGUILayout)) continue;
                    int idBase;
                    if (!_idBases.TryGetValue(b, out idBase))
                    {
                        idBase = (_idBases.Count + 1) * IdsPerBehaviour;
                        _idBases.Add(b, idBase);
                    }
                    // One Event object per event: a Use() in one behaviour is seen by the next.
                    Event.current = e;
                    GUI.ResetState();
                    GUIUtility.BeginOnGUI(idBase);
                    try
                    {
                        callOnGUI(b);
                    }
                    finally
                    {
                        GUIUtility.EndOnGUI();
                    }
                }
                // A release nobody took leaves no control hot (e.g. a press on a control that is
                // released outside it), so the rest of the GUI does not stay blocked.
                if (e.type == EventType.MouseUp) GUIUtility.hotControl = 0;
            }
            Event.current = null;
        }

        /// <summary>Forgets all IMGUI state: hot and keyboard controls, pointer, held buttons, ids, draw list.</summary>
        internal static void Reset()
        {
            GUIUtility.hotControl = 0;
            GUIUtility.keyboardControl = 0;
            _mouseKnown = false;
            _held = 0;
            _idBases.Clear();
            GUI.ForgetWindows();
            GUILayout.Forget();
            GUIDrawList.Items.Clear();
        }

        static Vector2 ToTopLeft(Vector3 p)
        {
            return new Vector2(p.x, Screen.height - p.y);
        }

        static Event Make(EventType type)
        {
            return new Event { type = type, screenMouse = _mouse };
        }

        /// <summary>Input event to GUI event; a move with a button held becomes a drag of that button.</summary>
        static Event Convert(InputEvent ie)
        {
            Event e = Make(EventType.Ignore);
            switch (ie.kind)
            {
                case InputEventKind.KeyDown:
                case InputEventKind.KeyUp:
                    e.type = ie.kind == InputEventKind.KeyDown ? EventType.KeyDown : EventType.KeyUp;
                    e.keyCode = ie.key;
                    e.character = ie.character;
                    return e;
                case InputEventKind.MouseDown:
                    e.type = EventType.MouseDown;
                    e.button = ie.button;
                    _held |= 1 << ie.button;
                    break;
                case InputEventKind.MouseUp:
                    e.type = EventType.MouseUp;
                    e.button = ie.button;
                    _held &= ~(1 << ie.button);
                    break;
                default:
                    e.type = _held != 0 ? EventType.MouseDrag : EventType.MouseMove;
                    while (_held != 0 && (_held & (1 << e.button)) == 0) e.button++;
                    break;
            }
            Vector2 p = ToTopLeft(ie.mousePosition);
            e.screenDelta = p - _mouse;
            e.screenMouse = _mouse = p;
            return e;
        }
    }
}

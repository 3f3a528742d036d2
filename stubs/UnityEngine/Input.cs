// Part of the stand-in for the Unity engine: Input, driven by scripted events from the host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Input is fed by scripted calls instead of a device: each call queues an event under a lock
    /// with the last scripted pointer position. BeginFrame moves the queue into FrameEvents and
    /// replays it into held, down and up key sets and a pointer delta, which every getter reads
    /// until the next BeginFrame. A press and a release queued in one frame therefore make
    /// GetKeyDown and GetKeyUp true while GetKey is false.
    /// </summary>
    public struct InputEvent
    {
        public InputEventKind kind;
        /// <summary>Pixels, bottom-left origin, at the time of the event.</summary>
        public Vector3 mousePosition;
        public int button;
        public KeyCode key;
        public char character;
    }

    public static partial class Input
    {
        static readonly List<InputEvent> _queue = new List<InputEvent>();
        static Vector3 _queuedMouse, _mouse, _mouseDelta;
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        /// <summary>This frame's events in order.</summary>
        internal static List<InputEvent> FrameEvents = new List<InputEvent>();

        static void Queue(InputEventKind kind, int button = 0, KeyCode key = KeyCode.None, char character = '\0')
        {
            lock (_queue) _queue.Add(new InputEvent { kind = kind, mousePosition = _queuedMouse, button = button, key = key, character = character });
        }

        /// <summary>Scripted input, applied at the start of the next frame. Bottom-left origin.</summary>
        public static void MoveMouse(float x, float y)
        {
            lock (_queue) _queuedMouse = new Vector3(x, y, 0);
            Queue(InputEventKind.MouseMove);
        }
        public static void PressMouse(int button) => Queue(InputEventKind.MouseDown, button, KeyCode.Mouse0 + button);
        public static void ReleaseMouse(int button) => Queue(InputEventKind.MouseUp, button, KeyCode.Mouse0 + button);
        public static void PressKey(KeyCode key) => Queue(InputEventKind.KeyDown, 0, key);
        public static void ReleaseKey(KeyCode key) => Queue(InputEventKind.KeyUp, 0, key);
        /// <summary>The key that types the character, pressed (or released) with the character set.</summary>
        public static void PressKey(char character) => Queue(InputEventKind.KeyDown, 0, KeyFor(character), character);
        public static void ReleaseKey(char character) => Queue(InputEventKind.KeyUp, 0, KeyFor(character), character);

        static KeyCode KeyFor(char c)
        {
            if (c >= 'a' && c <= 'z') return KeyCode.A + (c - 'a');
            if (c >= 'A' && c <= 'Z') return KeyCode.A + (c - 'A');
            if (c >= '0' && c <= '9') return KeyCode.Alpha0 + (c - '0');
            switch (c)
            {
                case '\n': case '\r': return KeyCode.Return;
                case '\b': return KeyCode.Backspace;
                case '\t': return KeyCode.Tab;
                case (char)127: return KeyCode.Delete;
                case (char)27: return KeyCode.Escape;
            }
            return c < 128 && System.Enum.IsDefined(typeof(KeyCode), (int)c) ? (KeyCode)c : KeyCode.None;
        }

        internal static void BeginFrame()
        {
            lock (_queue)
            {
                FrameEvents = new List<InputEvent>(_queue);
                _queue.Clear();
            }
            _down.Clear();
            _up.Clear();
            Vector3 start = _mouse;
            foreach (InputEvent e in FrameEvents)
            {
                if (e.kind == InputEventKind.MouseMove) _mouse = e.mousePosition;
                else if (e.kind == InputEventKind.MouseDown || e.kind == InputEventKind.KeyDown)
                {
                    if (_held.Add(e.key)) _down.Add(e.key);
                }
                else if (_held.Remove(e.key)) _up.Add(e.key);
            }
            _mouseDelta = _mouse - start;
        }

        internal static void Reset()
        {
            lock (_queue) { _queue.Clear(); _queuedMouse = Vector3.zero; }
            FrameEvents = new List<InputEvent>();
            _mouse = _mouseDelta = Vector3.zero;
            _held.Clear(); _down.Clear(); _up.Clear();
        }

        /// <summary>Pixels, bottom-left origin.</summary>
        public static Vector3 mousePosition => _mouse;
        public static bool GetMouseButton(int button) => _held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => _down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => _up.Contains(KeyCode.Mouse0 + button);
        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);

        /// <summary>"Mouse X"/"Mouse Y": this frame's pointer movement in pixels times 0.1; "Horizontal"/"Vertical" from the arrow keys.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return _mouseDelta.x * 0.1f;
                case "Mouse Y": return _mouseDelta.y * 0.1f;
                case "Horizontal": return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
                // The wheel is never reported: this axis is always 0, where Unity gives the scroll
                // movement.
                case "Mouse ScrollWheel": return 0;
            }
            throw new UnityException("Input Axis " + axisName + " is not setup.");
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message) { }
    }
}

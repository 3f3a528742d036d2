/*
 * Draws, in Unity's immediate-mode GUI, a list of XGUIContainer components found on this object's
 * direct children, and can redirect that drawing into a RenderTexture sized by a screen rect.
 * RescanHierarchy fills and sorts the list. On Repaint, OnGUI prepares and binds the texture, then
 * calls DrawOnGUI, and afterwards restores the render target that was active before. DrawOnGUI
 * wraps each active container in its own enabled state and rotation, and rebuilds the list once
 * the loop ends if any container lacked settings. The component also runs in edit mode, where no
 * texture is created when none is assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using XGUI.Helpers;

[AddComponentMenu("XGUI/OnGUI")]
[ExecuteInEditMode]
public class XGUIOnGUI : MonoBehaviour
{
    #region Enums and Classes
    public enum EditorMenuOrder
    {
        XGUIOnGUI = -1,
        XGUIButton = 0,
        XGUIContainer = 1,
        XGUILabel = 2,
        XGUITexture = 3,

        MotionFx = 21,

        XGUIScrollView = 4,
        XGUIWindow = 10000,
    }

    [System.Serializable]
    public class Settings3D
    {
        public bool renderToTexture;
        public RenderTexture renderTexture;
        public RectLayouted position;
        public XGUIContainer.LayoutAnchor layoutAnchor;
        /// <summary>
        /// Holds the render target that was active before drawing, so OnGUI can put it back after
        /// DrawOnGUI.
        /// </summary>
        [HideInInspector]
        public RenderTexture activeRenderTexture;
    }

    [System.Serializable]
    public class DebugSettings
    {
        public bool doNotHighlightInPlay;
        public bool highlightSelected = true;
        public bool highlightWithGL = true;
    }
    #endregion

    [HideInInspector]public List<XGUIContainer> containers;

    [ShowInBox(1,1,1,1)]
    public Settings3D settings3D;

    #region Debug
    /// <summary>
    /// Static, so every XGUIOnGUI instance shares one set of debug options.
    /// </summary>
    public static DebugSettings xguiDebugSettings;
    #endregion

    void OnDestroy()
    {
        // Frees the texture made here; an assigned asset is left as it is.
        if (settings3D.renderTexture && settings3D.renderTexture.hideFlags == HideFlags.DontSave)
        {
            DestroyImmediate(settings3D.renderTexture);
        }
    }

    /// <summary>
    /// Only direct children are scanned here. Deeper levels are reached when withChildrens asks
    /// each found container to rescan its own children.
    /// </summary>
    public void RescanHierarchy(bool withChildrens)
    {
        if (containers != null)
        {
            containers.Clear();
        }
        else
        {
            containers = new List<XGUIContainer>();
        }

        int childCount = transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            var c = transform.GetChild(i);
            XGUIContainer[] containersOnChild = c.GetComponents<XGUIContainer>();

            for (int f = 0; f < containersOnChild.Length; f++)
            {
                var component = containersOnChild[f];

                containers.Add(component);
                if (withChildrens)
                {
                    component.RescanHierarchy(true);
                }

                if (component.containerSettings == null)
                {
                    component.containerSettings = new XGUIContainer.Settings();
                }
                // A drawingOrder of 0 is treated as unset and replaced by the container's index in
                // scan order. Three unset containers get 0, 1 and 2, while one set to 5 keeps 5.
                if (component.containerSettings.drawingOrder == 0)
                {
                    component.containerSettings.drawingOrder = containers.Count - 1;
                }
            }
        }

        // OrderBy is stable, so containers with equal drawingOrder stay in scan order. The lowest
        // order is drawn first, beneath the ones drawn after it.
        containers = containers.OrderBy(t => t.containerSettings.drawingOrder).ToList();
    }

    void RescanHierarchy()
    {
        RescanHierarchy(true);
    }

    void Start()
    {
        // With GUI layout off, Unity sends no Layout events to OnGUI, so the Layout skip in
        // DrawOnGUI does not apply.
        useGUILayout = false;
    }

    void OnEnable()
    {

    }

    #region GUI
    public void OnGUI()
    {
        if (containers == null)
        {
            return;
        }

        if (settings3D.renderToTexture)
        {
            // The texture is resized and bound only on Repaint, so other events leave the active
            // render target alone.
            if (Event.current.type == EventType.Repaint)
            {
                Rect rect = GetRenderTextureScreenRect();
                // Compares against the truncated rect size, so a change of less than one pixel
                // does not reallocate.
                if (settings3D.renderTexture == null || settings3D.renderTexture.width != (int)rect.width ||
                    settings3D.renderTexture.height != (int)rect.height)
                {

                    if (settings3D.renderTexture)
                    {
                        // The replacement keeps the old texture's depth and format and changes
                        // only its size.
                        var r = new RenderTexture((int)rect.width, (int)rect.height, settings3D.renderTexture.depth, settings3D.renderTexture.format);
                        r.hideFlags = HideFlags.DontSave;
                        // Only a texture made here is freed (at once, as edit mode can't use
                        // Destroy); an assigned asset is left as it is.
                        if (settings3D.renderTexture.hideFlags == HideFlags.DontSave)
                        {
                            DestroyImmediate(settings3D.renderTexture);
                        }
                        settings3D.renderTexture = r;
                    }
                    else
                    {
                        // Nothing is created in edit mode, so without an assigned texture the
                        // drawing goes to the current target.
                        if (Application.isPlaying)
                        {
                            settings3D.renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 16,
                                RenderTextureFormat.Default);
                            settings3D.renderTexture.hideFlags = HideFlags.DontSave;
                        }
                    }
                }

                if (settings3D.renderTexture != null)
                {
                    if (Event.current.type == EventType.Repaint)
                    {
                        settings3D.activeRenderTexture = RenderTexture.active;

                        RenderTexture.active = settings3D.renderTexture;
                        // Cleared to transparent black so the texture holds only what the
                        // containers draw this frame.
                        GL.Clear(false, true, new Color(0, 0, 0, 0));
                    }
                }
            }
        }

        DrawOnGUI();
        // Uses the same conditions under which the target was swapped, so the target bound above
        // is put back after drawing.
        if (settings3D.renderToTexture && settings3D.renderTexture && Event.current.type == EventType.Repaint)
        {
            RenderTexture.active = settings3D.activeRenderTexture;
        }
    }

    Rect GetRenderTextureScreenRect()
    {

        Rect pos = settings3D.position.GetRect();
        Rect newPos = new Rect(pos);
        Rect parentContainerRect = new Rect(0, 0, Screen.width, Screen.height);
        // Percentages are of the screen size. On a 1920x1080 screen, a width of 50 in percent
        // gives 960, and a y of 10 gives 108.
        if (settings3D.position.isUsePercents())
        {
            float widthMultiplier = parentContainerRect.width * 0.01f;
            float heightMultiplier = parentContainerRect.height * 0.01f;

            if (settings3D.position.x.inPercents)
            {
                newPos.x = pos.x * widthMultiplier;
            }

            if (settings3D.position.y.inPercents)
            {
                newPos.y = pos.y * heightMultiplier;
            }

            if (settings3D.position.width.inPercents)
            {
                newPos.width = widthMultiplier * pos.width;
            }

            if (settings3D.position.height.inPercents)
            {
                newPos.height = heightMultiplier * pos.height;
            }
        }
        // The screen rect starts at 0,0, so the anchor offsets land directly in screen
        // coordinates.
        newPos = Extentions.CalculateXGUILayouts(newPos, settings3D.layoutAnchor, parentContainerRect);
        // Clamped to at least 1 so the texture built from this rect never gets a zero size.
        if (newPos.width < 1.0f)
        {
            newPos.width = 1.0f;
        }
        if (newPos.height < 1.0f)
        {
            newPos.height = 1.0f;
        }
        return newPos;
    }

    void DrawOnGUI()
    {
        Event current = Event.current;
        int count = containers.Count;

        // While drawing to a texture, the mouse down, up, move and drag events (the enum range
        // MouseDown to MouseDrag) are consumed before any container sees them.
        if (settings3D.renderToTexture && ((int)current.type >= (int)EventType.MouseDown &&
                                           (int)current.type <= (int)EventType.MouseDrag))
        {
            current.Use();
        }

        bool needsRescan = false;
        for (int i = 0; i < count; ++i)
        {
            XGUIContainer cmp = containers[i];
            if (cmp != null && cmp.gameObject.activeInHierarchy)
            {
                // Skips non-window containers on Layout events while GUI layout is on, which Start
                // turns off.
                if (useGUILayout &&
                    (current.type == EventType.Layout) && ((cmp as XGUIWindow) == null))
                {
                    continue;
                }

                // Saved here and restored after the container, so one container's enabled state
                // and color don't carry into the next.
                bool oldGuiEnabled = GUI.enabled;
                Color oldColor = GUI.color;

                GUI.enabled = cmp.guiEnabled;
                if (cmp.containerSettings != null)
                {
                    Rect pos = cmp.containerSettings.CalculatePosition(null, cmp, current);
                    // The rotation pivot is measured from the top-left corner of the computed rect.
                    cmp.containerSettings.rotationSettings.RotateBegin(pos, new Vector2(pos.x,pos.y));
                }
                else
                {
                    needsRescan = true;
                }

                // When this flag is false, the container's position and rotation are still
                // computed, but nothing is drawn.
                if (cmp._isInsideParentContainer)
                {
                    GUI.color = cmp.guiColor;
                    cmp.OnXGUI(current, null);
                    GUI.color = oldColor;
                    cmp.OnXGUIEnd(current, null);
                }

                if (cmp.containerSettings != null)
                {
                    cmp.containerSettings.rotationSettings.RotateEnd();
                }

                GUI.enabled = oldGuiEnabled;
            }
        }

        // Rebuilt once after the loop, not while it is being walked.
        if (needsRescan)
        {
            RescanHierarchy(false);
        }
    }
    #endregion

}

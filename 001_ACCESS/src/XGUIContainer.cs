/*
 * Builds and draws a tree of immediate-mode GUI boxes out of MonoBehaviour components.
 * RescanHierarchy collects enabled XGUIContainer components on direct child transforms into
 * containers, sorted by drawingOrder. Each OnXGUI call computes this container's rect through
 * Settings.CalculatePosition, draws it, and calls IterateContainers, which opens a GUI group at
 * that rect so children compute and draw in its local coordinates. In each frame a parent must
 * calculate its position before its children, because a child's percent sizes, anchors and
 * screenPosition come from the parent's cached rect. RotationSettings wraps a container's child
 * pass in a rotated GUI.matrix, and two auto-layout methods write child positions from
 * XGUIScrollView layout settings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XGUI.Helpers;

[AddComponentMenu("XGUI/Container")]
/// <summary>
/// Basic objects stone of the framework.
/// Other object extends this stone by holding more specific features.
/// </summary>
public class XGUIContainer : MonoBehaviour
{

    /// <summary>
    ///  Position on which this container will be draw, its anchoring and so on.
    /// </summary>
    [ShowInBox (1f, 1f, 1f, 1f) ]
    public Settings containerSettings;

    /// <summary>
    /// Every containers childs of this container. They are not or maybe not exist in Gameobject hierarchy.
    /// </summary>
    [HideInInspector]
    public List<XGUIContainer> containers;

    /// <summary>
    /// Determine if object is enabled or not in gui mode.
    /// </summary>
    public bool guiEnabled=true;

    /// <summary>
    /// Base texture with optional text.
    /// </summary>
    [ShowExtendedGUIContent]
    public GUIContent guiContent;

    /// <summary>
    /// Color drawn over guiContent.
    /// </summary>
    public Color guiColor = Color.white;

    private int _containerId;

    /// <summary>
    /// Enable value inside gui hierarchy. If any parent will be not enable this value also will be false.
    /// </summary>
    protected bool guiEnabledInHierarchy;

    //optimalisation purposes
    internal bool _isInsideParentContainer;
    /// <summary>
    /// Name and result of the last style lookup, kept by GetStyle() so FindStyle runs again only
    /// when containerSettings.guiStyleName changes.
    /// </summary>
    protected string _strLastGuiStyle;
    protected GUIStyle _lastGuiStyle;

    #region Exposed Calculated fields

    /// <summary>
    /// Empty base so subclasses can override it and call base.OnEnable(); the int and float fields
    /// use it to seed their text.
    /// </summary>
    public virtual void OnEnable()
    {
        
    }

    /// <summary>
    /// Fetches GetInstanceID once and keeps it in _containerId, with zero taken to mean not yet
    /// fetched.
    /// </summary>
    public int containerId{
        get{
            if(_containerId==0){
                _containerId=GetInstanceID();
            }
            return _containerId;
        }
    }

    /// <summary>
    /// True while this is the container under the pointer (the last one drawn there).
    /// </summary>
    public bool isOver { get { return XGUIGlobal.MouseOverXGUIContainer == this; } }


    #endregion

    /// <summary>
    /// Basic draw method. Based on container settings, and owner position, will draw contents on local coordinates.
    /// </summary>
    public virtual void OnXGUI(Event current,XGUIContainer owner )
    {
        // Set first, before any early return, because children read this flag through
        // GetOnGuiEnabledInHierarchy during the same event.
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

        // A disabled container still runs on Repaint so it stays visible, but ignores every other
        // event type, such as mouse and keyboard input.
        if (!guiEnabledInHierarchy && current.type!= EventType.Repaint)
        {
            return;
        }

        if(containerSettings==null){
            return;
        }

        // Besides the rect, this call refreshes _isInsideParentContainer and the mouse-over state,
        // so it must run before the check below.
        Rect position =containerSettings.CalculatePosition(owner, this, current);
        //check if container is inside parent conatiner.
        if (owner==null || _isInsideParentContainer)
        {
            // Reached for a root, or for a child that overlaps its parent's area; a child outside
            // that area skips its own box and its whole subtree.
            GUIStyle style=GetStyle();

            // GUI.color is saved and restored so this container's tint does not leak into siblings
            // drawn after it.
            Color previousColor=GUI.color;
            GUI.color = guiColor;
           
            GUI.Box(position, guiContent,style ?? GUIStyle.none);

             GUI.color=previousColor;
            
            // Children are iterated with this as owner, so their group opens at the rect this
            // container cached just above.
            IterateContainers(current,this);
        }
    }

    #region GUI ENABLE

    /// <summary>
    /// The owner ran its own OnXGUI earlier in this event, so its flag is already current; for
    /// example a disabled owner makes this false even when guiEnabled is true.
    /// </summary>
    protected bool GetOnGuiEnabledInHierarchy(XGUIContainer owner)
    {
        if (owner == null || owner.guiEnabledInHierarchy)
        {
            guiEnabledInHierarchy=guiEnabled;
            return guiEnabledInHierarchy;
        }
        return guiEnabledInHierarchy = false;
    }

    #endregion

    #region Iterate Child Containers

    /// <summary>
    /// All main work is done within this method. This method checks every childs containers.
    /// Uses calculated screenPosition. Require, before call to be calculated at least once after any position change.
    /// </summary>
    /// <param name="current">Current gui Event</param>
    /// <param name="owner">Owner of this object</param>
    /// <param name="beginGroup">Set if will begin new group for child containers calculations, or just use previous calculated position, group which is based on scene screen.</param>
    public void IterateContainers(Event current, XGUIContainer owner,bool beginGroup=true)
    {

        // count is read once, so the list must keep its length during the loop; null entries are
        // handled by a rescan after it.
        int count=containers!=null ? containers.Count : 0;

        // Nothing to do with no children, or with no owner settings to open a group on.
        if (count == 0 || owner == null || owner.containerSettings==null)
        {
            return;
        }

        //GUI Rotation
        containerSettings.rotationSettings.RotateBegin(containerSettings.CalculatePosition(owner, this, current), containerSettings.screenPosition);

        // Opening the group at the owner's rect makes child coordinates local: a child at (10,10)
        // in an owner at (100,50) draws at (110,60). Pass beginGroup false when a group at that
        // rect is already open. The rotation begun above encloses the group, so children rotate
        // with their parent.
        if (beginGroup)
        {
            GUI.BeginGroup(owner.containerSettings.GetLastCalculatedPosition());
        }

        // Only flagged inside the loop, because the rescan replaces the list that the loop is
        // indexing.
        bool clearEmptyContainers=false;
        //do particular work for every child
        bool isRepaint= current.type==EventType.Repaint;
        for (int i = 0; i < count; i++)
        {
            XGUIContainer c= containers[i];

            if (c != null)
            {
                // Inactive or disabled children keep their list slot but are skipped for this
                // event.
                if (!c.gameObject.activeInHierarchy || !c.enabled)
                {
                    continue;
                }

                bool prevGUIEnable=GUI.enabled;
                // Uses the child's flag from its previous pass, because the child refreshes
                // guiEnabledInHierarchy only inside OnXGUI below.
                GUI.enabled=c.guiEnabledInHierarchy;

                Color prevGUIColor=GUI.color;
                // The caller's GUI.color and GUI.enabled are restored after each child, so one
                // child's state cannot reach the next sibling.
                GUI.color = c.guiColor;

                c.OnXGUI(current, this);
                // OnXGUIEnd runs right after OnXGUI, still under the child's color and enabled
                // state.
                c.OnXGUIEnd(current,this);

                GUI.color = prevGUIColor;
                GUI.enabled=prevGUIEnable;
            }
            else
            {
                clearEmptyContainers = true;
            }
        }

        if (clearEmptyContainers)
        {
            // Rebuilds this level only; deeper lists keep their entries.
            RescanHierarchy(false);
        }

        if (beginGroup)
        {
            // Closed under the same flag that opened it, so GUI group nesting stays balanced.
            GUI.EndGroup();
        }


        containerSettings.rotationSettings.RotateEnd();
    }
    /// <summary>
    /// Useful method to easy override checking behavioral for child.
    /// Based on child last calculated size compare to owner last calculated size.
    /// This method is called when container entry.
    /// </summary>
    /// <param name="child">Child of this, who is checked</param>
    /// <param name="current">Current gui Event</param>
    /// <returns></returns>
    public virtual bool IsInsideParentContainer(XGUIContainer child,Event current)
    {
        // The child's last rect is relative to this container, so it is tested against this
        // container's size placed at the origin rather than against this container's own offset
        // rect. Called from Settings.CalculatePosition right after the child's rect is refreshed.
        return new Rect(0, 0, containerSettings.GetLastCalculatedPosition().width, containerSettings.GetLastCalculatedPosition().height)
            .Intersect(child.containerSettings.GetLastCalculatedPosition());
    }

    /// <summary>
    /// Lays children out in rows by writing their x and y values and returns the content size. With
    /// maxContainersPerLine above -1, i counts list slots, skipped ones included, so with 3 per
    /// line rows end after slots 2, 5 and 8. Row y is verticalPadding + (height + verticalPadding)
    /// * row, so padding 5 and height 20 put row 1 at 30. CalculatePosition has already cached this
    /// frame's rect, so nothing written here changes the rect returned in the current frame.
    /// </summary>
    public Vector2 CalculateAutoLayoutSize(Event current, XGUIContainer owner, XGUIScrollView.AutoLayoutSettings layoutSettings)
    {
        int count = containers != null ? containers.Count : 0;
        if (count == 0 || owner == null || owner.containerSettings == null)
        {
            return Vector2.zero;
        }
        // X sums every placed width plus padding; HORIZONTAL_XANCHOR is the same sum but starts
        // again at 0 after each row break.
        float X = 0;
        float HORIZONTAL_XANCHOR = 0;
        float firstRowWidth = 0;
        
        float calculatedHeight = 0;
        int verticalIndex=0;
         bool wordWrap = layoutSettings.maxContainersPerLine > -1;
        for (int i = 0; i < count; i++)
        {
            XGUIContainer c = containers[i];
            if (c != null && c.gameObject.activeInHierarchy)
            {
                
                Rect position = c.containerSettings.CalculatePosition(this,c, current);
                
                // With wordWrap, x is horizontalPadding + the child's column in its row +
                // HORIZONTAL_XANCHOR; padding 10 with two 50-wide children before it gives 10 + 2
                // + 120 = 132.
                c.containerSettings.position.x.value = layoutSettings.horizontalPadding + ( wordWrap ? (i - verticalIndex * layoutSettings.maxContainersPerLine): (i+1 * layoutSettings.horizontalPadding)) + HORIZONTAL_XANCHOR;
                c.containerSettings.position.y.value = layoutSettings.verticalPadding + (( position.height + layoutSettings.verticalPadding) ) * verticalIndex  ;
                X += position.width + layoutSettings.horizontalPadding;

                HORIZONTAL_XANCHOR += position.width + layoutSettings.horizontalPadding;
                if (verticalIndex == 0)
                {
                    // Only row 0 sets the wrapped width: three 50-wide children with padding 10
                    // give 180 + 10 = 190.
                    firstRowWidth = HORIZONTAL_XANCHOR + layoutSettings.horizontalPadding;
                }
                
                
                    if (wordWrap && (i + 1 == (1+verticalIndex) * layoutSettings.maxContainersPerLine))
                    {
                        HORIZONTAL_XANCHOR = 0;
                        verticalIndex++;
                    }
                
                // Overwritten for each placed child, so the last placed child's bottom plus
                // padding becomes the returned height.
                calculatedHeight = c.containerSettings.position.y.value + position.height + layoutSettings.verticalPadding;
            }

        }

        // Without wrapping, the width is the whole run X plus one trailing padding.
        return new Vector2(wordWrap ? firstRowWidth : X + layoutSettings.horizontalPadding, calculatedHeight);
    }

    /// <summary>
    /// Vertical counterpart that stacks children by writing y values and returns the total height.
    /// Wrapping here needs maxContainersPerLine above 1; each wrapped column starts again at the
    /// top, and the result is the first column's height plus three paddings. Unwrapped, it is the
    /// sum of heights and paddings plus two more paddings: heights 20 and 20 with padding 5 give 50
    /// + 10 = 60.
    /// </summary>
    public float  CalculateContainersHeight(Event current, XGUIContainer owner, XGUIScrollView.AutoLayoutSettings layoutSettings){
          int count = containers != null ? containers.Count : 0;
        if (count == 0 || owner == null || owner.containerSettings == null)
        {
            return 0;
        }

        float Y = 0;
        float VERTICAL_YANCHOR = 0;
        float firstColumnHeight = 0;
        int horizontalIndex=0;
        bool wordWrap= layoutSettings.maxContainersPerLine>1;
        for (int i = 0; i < count; i++)
        {
            XGUIContainer c = containers[i];
            
            if (c != null && c.gameObject.activeInHierarchy)
            {

                float height = c.containerSettings.CalculatePosition(this, c, current).height;
                c.containerSettings.position.y.value = layoutSettings.verticalPadding + ( wordWrap ? (i - horizontalIndex * layoutSettings.maxContainersPerLine) : (i + 1 * layoutSettings.verticalPadding)) + VERTICAL_YANCHOR;
                
                Y += height + layoutSettings.verticalPadding;

                VERTICAL_YANCHOR+=  height + layoutSettings.verticalPadding;
               if(horizontalIndex==0){
                   firstColumnHeight= VERTICAL_YANCHOR+layoutSettings.verticalPadding;
               }
               if (wordWrap && (i + 1 == (1 + horizontalIndex) * layoutSettings.maxContainersPerLine))
               {
                   VERTICAL_YANCHOR = 0;
                   horizontalIndex++;
               }
                
            }
        }

       return wordWrap ? firstColumnHeight + (layoutSettings.verticalPadding * (3)) : Y  + (layoutSettings.verticalPadding * 2);
    }

    #endregion

    /// <summary>
    /// Hook that IterateContainers calls right after each child's OnXGUI, inside the parent's group
    /// and under the child's color; empty here.
    /// </summary>
    public virtual void OnXGUIEnd(Event current, XGUIContainer owner)
    {
    }

    public void DrawDebugRect(Rect rect, int pixelBorder, Color color)
    {
    }

    private void DrawDebugRectBorders(Rect rect)
    {
        GL.Vertex3(rect.xMin, rect.yMin, 0);
        GL.Vertex3(rect.xMax, rect.yMin, 0);

        GL.Vertex3(rect.xMax, rect.yMin, 0);
        GL.Vertex3(rect.xMax, rect.yMax, 0);

        GL.Vertex3(rect.xMax, rect.yMax, 0);
        GL.Vertex3(rect.xMin, rect.yMax, 0);

        GL.Vertex3(rect.xMin, rect.yMax, 0);
        GL.Vertex3(rect.xMin, rect.yMin, 0);
    }

    #region OnGUI Utils

    /// <summary>
    /// Caches by name only: the lookup reruns when guiStyleName changes, so a new
    /// containerSettings.skin under the same name keeps the old style. An empty name gives
    /// GUIStyle.none, and a set skin is searched instead of GUI.skin.
    /// </summary>
    protected GUIStyle GetStyle()
    {
        if (_strLastGuiStyle != containerSettings.guiStyleName)
        {
            _strLastGuiStyle = containerSettings.guiStyleName;

            if (!string.IsNullOrEmpty(containerSettings.guiStyleName))
            {
                _lastGuiStyle = containerSettings.skin != null ? containerSettings.skin.FindStyle(containerSettings.guiStyleName) : GUI.skin.FindStyle(containerSettings.guiStyleName);
                return _lastGuiStyle;
            }

            _lastGuiStyle = GUIStyle.none;
            return _lastGuiStyle;
        }

        return _lastGuiStyle;
    }
    /// <summary>
    /// Uncached lookup for a style name other than the container's own, with the same empty-name
    /// and skin rules.
    /// </summary>
    protected GUIStyle GetStyle(string styleName)
    {
        if (string.IsNullOrEmpty(styleName))
        {
            return GUIStyle.none;
        }

        return containerSettings.skin != null ? containerSettings.skin.FindStyle(styleName) : GUI.skin.FindStyle(styleName);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Must be call before any force actions, ex. calling IterateContainers.
    /// </summary>
    /// <param name="withChildrens"></param>
    public void RescanHierarchy(bool withChildrens)
    {
        // The existing list is cleared here, then replaced by a sorted copy at the end.
        if (containers != null)
        {
            containers.Clear();
        }
        else
        {
            containers = new List<XGUIContainer>();
        }

        // Only direct child transforms are scanned, and one child GameObject can contribute
        // several XGUIContainer components.
        int max = transform.childCount;
        for (int i = 0; i < max; i++)
        {
            XGUIContainer[] xguiContainers = transform.GetChild(i).GetComponents<XGUIContainer>();
            int max2=xguiContainers.Length;
            for (int j = 0; j < max2; j++)
            {
                XGUIContainer container = xguiContainers[j];
                // Disabled components are left out of the list entirely, whereas IterateContainers
                // keeps listed ones and skips them per event.
                if (container.enabled)
                {
                    containers.Add(container);
                }
                else
                {
                    continue;
                }
                // The recursive rescan runs before this child's drawingOrder is assigned below, so
                // its own children derive theirs from the child's value at that moment.
                if (withChildrens)
                {
                    container.RescanHierarchy(true);
                }

                // drawingOrder 0 counts as unset and becomes the parent's order plus this child's
                // list index: with parent 10, the third added child gets 10 + 3 - 1 = 12.
                if (container.containerSettings != null && container.containerSettings.drawingOrder == 0)
                {
                    container.containerSettings.drawingOrder = containerSettings.drawingOrder + containers.Count - 1;
                }
               
            }
        }

        // OrderBy is stable, so equal drawingOrder values keep scan order; siblings drawn later
        // paint over earlier ones.
        containers = containers.OrderBy(t => t.containerSettings.drawingOrder).ToList();
    }

    #endregion

    #region TYPES

    /// <summary>
    /// Read by RotateBegin: MirrorLeftRight adds 180 degrees about Y and MirrorTopBottom adds 180
    /// degrees about X.
    /// </summary>
    public enum RotationMirrorSetting
    {
        MirrorLeftRight = 1,
        MirrorTopBottom = 2,
        none = 0
    }

    /// <summary>
    /// Nine anchor points plus none, used both for Settings.layoutAnchor and for
    /// RotationSettings.rotationPivotPoint.
    /// </summary>
    public enum LayoutAnchor
    {

        UpperLeft = 1,
        UpperCenter = 2,
        UpperRight = 3,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        LowerLeft = 7,
        LowerCenter = 8,
        LowerRight = 9,
        none = 0
    }
    #endregion


    /// <summary>
    /// Used for positioning inside gui rendering hierarchy.
    /// </summary>
    [System.Serializable]
    public class Settings
    {
        /// <summary>
        /// Order in which this container is drawn among its siblings.
        /// </summary>
        [ShowExtendedGUIHierarchy]
        public int drawingOrder;
        /// <summary>
        /// If true this container will check if mouse pointer is over it.
        /// </summary>
        public bool checkForMouseOver;
        
        /// <summary>
        /// Container placement information.
        /// </summary>
        public RectLayouted position;
        /// <summary>
        /// GUI Skin that will be used within calculations or drawing phase.
        /// </summary>
        public GUISkin skin;
        /// <summary>
        /// Style that will be applied within drawing phase.
        /// </summary>
        [ShowExtendedGUISkin("skin")]
        public string guiStyleName="box";
        /// <summary>
        /// Absolute position written by CalculatePosition: this rect's x and y plus the owner's
        /// screenPosition, or zero for an XGUIWindow.
        /// </summary>
        [HideInInspector]
        public Vector2 screenPosition;
        /// <summary>
        /// Applied through CalculateXGUILayouts against the owner's rect, after percent values are
        /// converted.
        /// </summary>
        public LayoutAnchor layoutAnchor;
        public RotationSettings rotationSettings;

        #region Methods

        //optimizations
        private int _lastPositionRecalculateFrame;
        /// <summary>
        /// Rect relative to the owner, cached for one rendered frame and read by children,
        /// IsInsideParentContainer and GetScreenRect.
        /// </summary>
        private Rect _lastCalculatedPosition;

        internal Rect GetLastCalculatedPosition()
        {
            return _lastCalculatedPosition;
        }
        /// <summary>
        /// Allow us to calculate basic position with included positionning, on which container should be drawn. 
        /// This do not cover basic clipping.
        /// Used for basic setup.
        /// </summary>
        internal Rect CalculatePosition(XGUIContainer owner, XGUIContainer thisContainer, Event current)
        {
            //optimization,no recalculation if not needed.
            if (_lastPositionRecalculateFrame < Time.renderedFrameCount && _lastPositionRecalculateFrame < int.MaxValue)
            {
                // Recomputes at most once per rendered frame, so every other event in that frame
                // (layout, input, repaint) gets the cached rect.
                _lastPositionRecalculateFrame = Time.renderedFrameCount;
                Rect position = this.position.GetRect();
                Rect cPosition = new Rect(position);
                // A root measures against the whole screen; a child uses its owner's rect, which
                // the owner cached earlier in this frame.
                Rect ownerPosition = owner != null ? owner.containerSettings.GetLastCalculatedPosition() : new Rect(0, 0, Screen.width, Screen.height);
                
                // Each percent part is taken of the owner's size on its own axis: owner width 400
                // and x 25 in percents give x 100.
                if (this.position.isUsePercents())
                {
                    float onePercentWidth = ownerPosition.width*0.01f;
                    float onePercentHeight = ownerPosition.height * 0.01f;
                    if (this.position.x.inPercents)
                    {
                        cPosition.x = position.x * onePercentWidth;
                    }
                    if (this.position.y.inPercents)
                    {
                        cPosition.y = position.y * onePercentHeight;
                    }
                    if (this.position.width.inPercents)
                    {
                        cPosition.width = onePercentWidth * position.width;
                    }
                    if (this.position.height.inPercents)
                    {
                        cPosition.height = onePercentHeight * position.height;
                    }
                }

                cPosition = cPosition.CalculateXGUILayouts(layoutAnchor, ownerPosition);
                   
                _lastCalculatedPosition = cPosition;

                // Accumulates owner offsets: a child at (10,10) in an owner whose screenPosition
                // is (100,50) gets (110,60).
                this.screenPosition=owner==null ? new Vector2(cPosition.x,cPosition.y) : new Vector2(cPosition.x,cPosition.y)+owner.containerSettings.screenPosition;

                // Unity's object-to-bool conversion makes this true only for a live XGUIWindow,
                // whose screen origin is reset to zero.
                if(thisContainer as XGUIWindow){
                    this.screenPosition=Vector2.zero;
                }

            }


            // These checks run on every call, not only on recalculation; each container that
            // passes the mouse test overwrites the globals, so the last one wins.
            if (checkForMouseOver && _lastCalculatedPosition.Contains(current.mousePosition))
            {
                XGUIGlobal.MouseOverGUI = true;
                XGUIGlobal.MouseOverXGUIContainer = thisContainer;
            }
            if (owner == null)
            {
                thisContainer._isInsideParentContainer=true;
            }
            else
            {
                // Uses the rect cached above, so the owner tests this frame's child position.
                thisContainer._isInsideParentContainer =owner.IsInsideParentContainer(thisContainer,current);
            }
                return _lastCalculatedPosition;
        }

        internal Rect GetScreenRect()
        {
            // The owner-relative size placed at the absolute origin taken from screenPosition.
            return new Rect(this.screenPosition.x, this.screenPosition.y, this._lastCalculatedPosition.width, _lastCalculatedPosition.height);
        }

        #endregion

    }

    /// <summary>
    /// Rotates everything drawn between RotateBegin and RotateEnd about a pivot by composing
    /// GUI.matrix; RotateEnd puts back the matrix saved at the outermost RotateBegin.
    /// </summary>
    [System.Serializable]
    public class RotationSettings
    {
        public bool useRotation;
        public float rotationAngle;
        public LayoutAnchor rotationPivotPoint=LayoutAnchor.MiddleCenter;
        public RotationMirrorSetting mirror;
        public Vector2 customPivotPoint;

        /// <summary>
        /// Saved by the outermost RotateBegin and restored by the matching RotateEnd.
        /// </summary>
        private Matrix4x4 currentMatrix=Matrix4x4.identity;
        // Begin/End pairs of the same settings nest (a root or slider rotates, then iterates its
        // children): only the outermost pair rotates and restores.
        private int rotateDepth;
        public void RotateBegin(Rect position,Vector2 screenPosition)
        {
            if (!useRotation || rotateDepth++ > 0)
            {
                return;
            }
            currentMatrix = GUI.matrix;
            // The pivot is picked in the rect's own frame and later shifted by screenPosition: a
            // 100 by 40 rect at screen (200,100) with MiddleCenter pivots at (250,120).
            position = new Rect(0, 0, position.width, position.height);

            Vector2 pivotPoint =customPivotPoint;

            // A non-zero customPivotPoint wins over rotationPivotPoint; with a zero custom point
            // and none, the pivot stays at the rect's top-left corner.
            if (customPivotPoint == Vector2.zero)
            {
                switch (rotationPivotPoint)
                {
                    case LayoutAnchor.UpperLeft:
                        pivotPoint = new Vector2( position.xMin, position.yMin);
                        break;
                    case LayoutAnchor.UpperCenter:
                        pivotPoint = new Vector2(position.center.x, position.yMin);
                        break;
                    case LayoutAnchor.UpperRight:
                        pivotPoint = new Vector2(position.xMax, position.yMin);
                        break;

                    case LayoutAnchor.MiddleLeft:
                        pivotPoint = new Vector2(position.xMin, position.center.y);
                        break;
                    case LayoutAnchor.MiddleCenter:
                        pivotPoint = new Vector2(position.center.x, position.center.y);
                        break;
                    case LayoutAnchor.MiddleRight:
                        pivotPoint = new Vector2(position.xMax, position.center.y);
                        break;
                    case LayoutAnchor.LowerLeft:
                        pivotPoint = new Vector2(position.xMin, position.yMax);
                        break;
                    case LayoutAnchor.LowerCenter:
                        pivotPoint = new Vector2(position.center.x, position.yMax);
                        break;
                    case LayoutAnchor.LowerRight:
                        pivotPoint = new Vector2(position.xMax, position.yMax);
                        break;
                    case LayoutAnchor.none:
                        pivotPoint = customPivotPoint;
                        break;
                }
            }

            GUI.matrix = Matrix4x4.identity;
            Vector2 pivotPosition = screenPosition + pivotPoint;
            Vector3 euler = new Vector3((mirror == RotationMirrorSetting.MirrorTopBottom ? 180 : 0), (mirror == RotationMirrorSetting.MirrorLeftRight ? 180 : 0), rotationAngle);
            // Translate to the pivot, rotate by rotationAngle degrees about Z with any mirror
            // flip, translate back, then apply the saved matrix.
            GUI.matrix = Matrix4x4.TRS(pivotPosition, Quaternion.Euler(euler), Vector3.one)* Matrix4x4.TRS(-pivotPosition, Quaternion.identity, Vector3.one) * currentMatrix ;
           
        }
        /// <summary>
        /// Reads the translation column (m03, m13, m23) of a matrix.
        /// </summary>
        public static Vector3 GetPosition(Matrix4x4 matrix)
        {
            float x = matrix.m03;
            float y = matrix.m13;
            float z = matrix.m23;

            return new Vector3(x, y, z);
        }
        public void RotateEnd()
        {
            // Decrements first, so only the call matching the outermost RotateBegin restores; with
            // useRotation off, neither side touches the counter.
            if (!useRotation || --rotateDepth > 0)
            {
                return;
            }
            GUI.matrix = currentMatrix;
        }

    }
}

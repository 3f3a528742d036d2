using System;
using UnityEngine;
using System.Collections;
using XGUI.Helpers;

[AddComponentMenu("XGUI/XGUI ScrollView Mobile")]
public class XGUIScrollViewMobile : XGUIContainer
{
    public enum SlidingMode
    {
        horizontal,
        vertical,
    }

    [ShowInBox(1, 1, 1, 1)]
    public RectLayouted viewRect;
    [ShowInBox(1, 1, 1, 1)]
    public XGUIScrollView.AutoLayoutSettings autoLayoutSettings;

    public bool hideScrollBars;
    public bool handleScrollWheel;

    public SlidingMode slidingMode = SlidingMode.vertical;
    public float maxPixelsPerSecond = 2000;
    public int minScrollingDistance = 10;
    public AnimationCurve scrollingCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private bool OnDrag = false;
    private readonly string _str_Slide = "Slide";

    public Vector2 scrollPosition = Vector2.zero;
    Vector2 _scrollPositionButtonDown;
    Vector2 _mousePositionButtonDown;
    Vector2 _currentDelta;

    public override void OnEnable()
    {
        StartCoroutine("Init");
    }

    IEnumerator Init()
    {
        yield return null;
        GUIUtility.hotControl = 0;
    }

    void Start()
    {
#if UNITY_EDITOR
        GUIUtility.hotControl = GUIUtility.GetControlID(containerId, FocusType.Passive);
#else
        GUIUtility.hotControl = GUIUtility.GetControlID(containerId, FocusType.Passive);
#endif

    }
    
    public override void OnXGUI(Event current, XGUIContainer owner)
    {
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);
        if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
        {
            return;
        }

        if (containerSettings == null)
            containerSettings = new Settings();

        Rect mainPos = containerSettings.CalculatePosition(owner, this, current);
        if (viewRect == null)
        {
            viewRect = new RectLayouted();
        }

        if (containerSettings.skin != null)
        {
            GUI.skin = containerSettings.skin;
        }

        Rect pos = viewRect.GetRect();

        if (viewRect.isUsePercents())
        {
            if (viewRect.x.inPercents)
            {
                pos.x = mainPos.width * .01f * viewRect.x.value;
            }
            if (viewRect.y.inPercents)
            {
                pos.y = mainPos.height * .01f * viewRect.y.value;
            }
            if (viewRect.width.inPercents)
            {
                pos.width = mainPos.width * .01f * viewRect.width.value;
            }
            if (viewRect.height.inPercents)
            {
                pos.height = mainPos.height * .01f * viewRect.height.value;
            }
        }

        if (autoLayoutSettings.autoLayouting)
        {
            Vector2 layoutSize = CalculateAutoLayoutSize(current, this, autoLayoutSettings);
            pos.width = layoutSize.x;
            pos.height = layoutSize.y;
            if (pos.height < mainPos.height)
            {
                pos.height = mainPos.height;
            }
        }

        DragScrollView(current, mainPos);

        if (hideScrollBars == false)
        {
            scrollPosition = GUI.BeginScrollView(mainPos, scrollPosition, pos, GUI.skin.horizontalScrollbar,
                                        GUI.skin.verticalScrollbar);
            IterateContainers(current, this, false);
            GUI.EndScrollView(handleScrollWheel);
        }
        else
        {
            scrollPosition = GUI.BeginScrollView(mainPos, scrollPosition, pos, GUIStyle.none, GUIStyle.none);
            IterateContainers(current, this, false);
            GUI.EndScrollView(handleScrollWheel);
        }

        if (containerSettings.skin != null)
        {
            GUI.skin = null;
        }

        if (current.type == EventType.Used)
        {
            _currentDelta = current.delta;
        }

    }

    public override bool IsInsideParentContainer(XGUIContainer child, Event current)
    {
        return new Rect(scrollPosition.x, scrollPosition.y, containerSettings.GetLastCalculatedPosition().width,
                containerSettings.GetLastCalculatedPosition().height).Overlaps(
                    child.containerSettings.GetLastCalculatedPosition(), true);
    }

    void DragScrollView(Event current, Rect positionRect)
    {
#if UNITY_EDITOR
        int controlID = GUIUtility.GetControlID(containerId, FocusType.Passive);
#else
        int controlID = GUIUtility.GetControlID(containerId, FocusType.Passive);
#endif

        if (!positionRect.Contains(current.mousePosition) && current.type == EventType.DragExited)
        {
            if (GUIUtility.hotControl == controlID)
            {
                StartCoroutine(_str_Slide);
                GUIUtility.hotControl = 0;
            }
            return;
        }

        // Unfiltered, so a drag that began on a child control (which took the hot control on its
        // press) can still take it over and scroll; the release is checked against hotControl.
        EventType eventType = current.type;

        switch (eventType)
        {
            case EventType.MouseDown:
                if (positionRect.Contains(current.mousePosition) &&
                    current.button == 0)
                {
                    StopCoroutine(_str_Slide);

                    OnDrag = false;
                    _scrollPositionButtonDown = scrollPosition;
                    _mousePositionButtonDown = current.mousePosition;
                }
                break;
            case EventType.MouseUp:
                if (GUIUtility.hotControl == controlID && current.button == 0)
                {
                    if (slidingMode == SlidingMode.vertical)
                    {
                        if (Mathf.Abs(_mousePositionButtonDown.y - current.mousePosition.y) >
                            minScrollingDistance)
                        {
                            StartCoroutine(_str_Slide);
                        }
                    }
                    else // horizontal
                    {
                        if (Mathf.Abs(_mousePositionButtonDown.x - current.mousePosition.x) >
                           minScrollingDistance)
                        {
                            StartCoroutine(_str_Slide);
                        }
                    }
                    GUIUtility.hotControl = 0;
                    current.Use();
                }
                break;
            case EventType.MouseDrag:
                if (positionRect.Contains(current.mousePosition))
                {
                    if (slidingMode == SlidingMode.vertical)
                    {
                        float distanceY = _mousePositionButtonDown.y - current.mousePosition.y;
                        if (Mathf.Abs(distanceY) > minScrollingDistance)
                        {
                            this.scrollPosition = new Vector2(_scrollPositionButtonDown.x, _scrollPositionButtonDown.y + (distanceY));
                            GUIUtility.hotControl = controlID;
                            current.Use();
                        }
                    }
                    else // horizontal
                    {
                        float distanceX = _mousePositionButtonDown.x - current.mousePosition.x;
                        if (Mathf.Abs(distanceX) > minScrollingDistance)
                        {
                            this.scrollPosition = new Vector2(_scrollPositionButtonDown.x + (distanceX), _scrollPositionButtonDown.y);
                            GUIUtility.hotControl = controlID;
                            current.Use();
                        }
                    }
                    current.Use();
                }
                break;
        }
    }

    private IEnumerator Slide()
    {
        OnDrag = true;
        float speed = slidingMode == SlidingMode.vertical ? _currentDelta.y * (1.0f / Time.deltaTime) : _currentDelta.x * (1.0f / Time.deltaTime);
        float time = Mathf.Abs(speed) / maxPixelsPerSecond;
        float endTime = Time.realtimeSinceStartup + time;

        while (Time.realtimeSinceStartup < endTime)
        {
            float resist = maxPixelsPerSecond * scrollingCurve.Evaluate(Time.realtimeSinceStartup - (endTime - time)) * Time.deltaTime;

            if (slidingMode == SlidingMode.vertical)
            {
                scrollPosition = new Vector2(scrollPosition.x, scrollPosition.y - (speed * Time.deltaTime));
            }
            else // horizontal
            {
                scrollPosition = new Vector2(scrollPosition.x - (speed * Time.deltaTime), scrollPosition.y);
            }

            speed = speed > 0 ? speed - resist : speed + resist;

            yield return null;
        }

        OnDrag = false;
    }

}

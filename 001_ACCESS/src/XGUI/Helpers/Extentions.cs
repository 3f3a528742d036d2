/*
 * Gathers field attributes for the inspector, serializable rect data whose parts may be flagged as
 * percentages, and static helpers for transforms, reflection and rect layout. The attributes only
 * carry colors, a height or a field name for whatever reads them. RectLayouted stores raw numbers
 * and leaves percentage scaling to its callers. XGUIOnGUI, for one, scales them by the screen size
 * and then passes the result to CalculateXGUILayouts. FindField walks an object graph by
 * reflection, and Intersect tests two rects, counting shared edges as touching.
 */
using UnityEngine;
using System.Collections.Generic;

namespace XGUI.Helpers
{
    using System;
    using System.Reflection;

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ShowInBoxAttribute : PropertyAttribute
    {
        public Color backgroundColor = Color.white;
        /// <summary>
        /// Stays 0 unless the five-argument constructor sets it.
        /// </summary>
        public int fixedHeight = 0;

        public ShowInBoxAttribute(float r, float g, float b, float a)
        {
            this.backgroundColor = new Color(r, g, b, a);
        }

        public ShowInBoxAttribute(float r, float g, float b, float a, int fixedHeight)
        {
            this.backgroundColor = new Color(r, g, b, a);
            this.fixedHeight = fixedHeight;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ShowExtendedGUIContentAttribute : PropertyAttribute
    {
        public ShowExtendedGUIContentAttribute()
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ShowColoredEditorGuiAttribute : PropertyAttribute
    {
        public Color backgroundColor = Color.white;
        public bool guiBackgroundColor = false;

        public ShowColoredEditorGuiAttribute(float r, float g, float b, float a, bool guiBackgroundColor = false)
        {
            this.backgroundColor = new Color(r, g, b, a);
            this.guiBackgroundColor = guiBackgroundColor;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ShowExtendedGUISkinAttribute : PropertyAttribute
    {
        /// <summary>
        /// Holds the field name exactly as given; nothing here checks that such a field exists.
        /// </summary>
        public readonly string guiSkinFieldName = "";

        public ShowExtendedGUISkinAttribute(string guiSkinFieldName)
        {
            this.guiSkinFieldName = guiSkinFieldName;
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ShowExtendedGUIHierarchyAttribute : PropertyAttribute
    {
        public ShowExtendedGUIHierarchyAttribute()
        {
        }
    }

    /// <summary>
    /// One number, plus a flag telling readers whether it is a percentage of a parent size or a
    /// plain value.
    /// </summary>
    [System.Serializable]
    public class floatLayouted
    {
        public float value;
        public bool inPercents;
    }

    [System.Serializable]
    public class RectLayouted
    {
        /// <summary>
        /// The defaults place a box 1% from the left and top, 10% wide and 10% high, of whatever
        /// size the reader scales by.
        /// </summary>
        public floatLayouted x = new floatLayouted() { value = 1, inPercents = true };
        public floatLayouted y = new floatLayouted() { value = 1, inPercents = true };
        public floatLayouted width = new floatLayouted() { value = 10, inPercents = true };
        public floatLayouted height = new floatLayouted() { value = 10, inPercents = true };

        /// <summary>
        /// Returns the stored numbers as they are, even where a flag says percent. A width of 10
        /// with inPercents gives a width of 10, and the caller must scale it.
        /// </summary>
        public Rect GetRect()
        {
            return new Rect(x.value, y.value, width.value, height.value);
        }

        /// <summary>
        /// True when any one of the four parts is a percentage, so callers can skip the scaling
        /// when none is.
        /// </summary>
        public bool isUsePercents()
        {
            return x.inPercents || y.inPercents || width.inPercents || height.inPercents;
        }

        /// <summary>
        /// Overwrites only the values. Each inPercents flag keeps its setting, so a pixel rect
        /// written into a percent part is later read as a percentage.
        /// </summary>
        internal void SetRect(Rect pos)
        {
            x.value = pos.x;
            y.value = pos.y;
            width.value = pos.width;
            height.value = pos.height;
        }
    }

    public static class Extentions
    {
        public static void SetX(this Transform transform, float x)
        {
            // Transform.position returns a Vector3 copy, so the changed copy must be assigned back
            // for the move to take effect. SetY and SetZ work the same way.
            Vector3 pos = transform.position;
            pos.x = x;
            transform.position = pos;
        }

        public static void SetY(this Transform transform, float y)
        {
            Vector3 pos = transform.position;
            pos.y = y;
            transform.position = pos;
        }

        public static void SetZ(this Transform transform, float z)
        {
            Vector3 pos = transform.position;
            pos.z = z;
            transform.position = pos;
        }

        /// <summary>
        /// Searches targetObject's public fields depth-first for one whose name and type both
        /// match. It returns a two-element array of that field's FieldInfo and current value, or
        /// null when nothing matches or targetObject is null.
        /// </summary>
        public static object[] FindField(System.Type fieldType, string fieldName, object targetObject,
            List<System.Type> alreadySearched = null)
        {
            if (targetObject == null)
            {
                return null;
            }

            if (alreadySearched == null)
            {
                alreadySearched = new List<System.Type>();
            }

            // Fields are tried in the order reflection returns them. A match here is returned only
            // if no earlier class-typed field's subtree already matched.
            FieldInfo[] fields = targetObject.GetType().GetFields();
            foreach (var fieldInfo in fields)
            {
                if (fieldInfo.Name == fieldName && fieldInfo.FieldType == fieldType)
                {
                    return new object[] { fieldInfo, fieldInfo.GetValue(targetObject) };
                }

                // Read for every field, matched or not, because it becomes the target of the
                // recursive search. A null value ends that branch at the null check above.
                var fieldTargetObject = fieldInfo.GetValue(targetObject);
                // The guard is per type, not per object. Once a class type has been entered, every
                // later field of that type anywhere in the search is skipped, which also stops
                // loops through self-referencing types.
                if (fieldInfo.FieldType.IsClass && !alreadySearched.Contains(fieldInfo.FieldType))
                {
                    alreadySearched.Add(fieldInfo.FieldType);
                    var tempOut = FindField(fieldType, fieldName, fieldTargetObject, alreadySearched);
                    if (tempOut != null)
                    {
                        return tempOut;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shared edges count as intersecting. (0,0,10,10) against (10,0,5,5) passes every test
        /// because 10 &lt; 10 is false, so the result is true.
        /// </summary>
        public static bool Intersect(this Rect rect, Rect otherRect)
        {
            if (rect.yMax < otherRect.yMin)
            {
                return false;
            }
            if (rect.yMin > otherRect.yMax)
            {
                return false;
            }
            if (rect.xMax < otherRect.xMin)
            {
                return false;
            }
            if (rect.xMin > otherRect.xMax)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// pos.x and pos.y become offsets from the chosen anchor within the owner's width and
        /// height. The owner's own x and y are not added. For example, with owner width 800, pos
        /// width 200 and x 10, UpperCenter gives 310 and UpperRight gives 610. So a positive x pushes
        /// past the right edge, and a negative one insets. none, UpperLeft and unlisted anchors leave
        /// pos unchanged.
        /// </summary>
        public static Rect CalculateXGUILayouts(this Rect pos, XGUIContainer.LayoutAnchor layoutAnchor, Rect ownerRect)
        {
            switch (layoutAnchor)
            {

                case XGUIContainer.LayoutAnchor.none:
                    break;
                case XGUIContainer.LayoutAnchor.UpperLeft:
                    break;
                case XGUIContainer.LayoutAnchor.UpperCenter:
                    pos.x = ownerRect.width * .5f - pos.width * .5f + pos.x;
                    break;
                case XGUIContainer.LayoutAnchor.UpperRight:
                    pos.x = ownerRect.width - pos.width + pos.x;
                    break;
                case XGUIContainer.LayoutAnchor.MiddleLeft:
                    pos.y = ownerRect.height * .5f - pos.height * .5f + pos.y;
                    break;
                case XGUIContainer.LayoutAnchor.MiddleCenter:
                    pos.x = ownerRect.width * .5f - pos.width * .5f + pos.x;
                    pos.y = ownerRect.height * .5f - pos.height * .5f + pos.y;
                    break;
                case XGUIContainer.LayoutAnchor.MiddleRight:
                    pos.x = ownerRect.width - pos.width + pos.x;
                    pos.y = ownerRect.height * .5f - pos.height * .5f + pos.y;
                    break;
                case XGUIContainer.LayoutAnchor.LowerLeft:
                    // Only y changes here, so x keeps its raw offset from the left edge.
                    pos.y = ownerRect.height - pos.height + pos.y;
                    break;
                case XGUIContainer.LayoutAnchor.LowerCenter:
                    pos.x = ownerRect.width * .5f - pos.width * .5f + pos.x;
                    pos.y = ownerRect.height - pos.height + pos.y;
                    break;
                case XGUIContainer.LayoutAnchor.LowerRight:
                    pos.y = ownerRect.height - pos.height + pos.y;
                    pos.x = ownerRect.width - pos.width + pos.x;
                    break;
            }
            return pos;
        }
    }

    


}

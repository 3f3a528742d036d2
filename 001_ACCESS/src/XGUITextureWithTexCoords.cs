/*
 * Draws a chosen region of a texture in its computed rectangle, dimmed when disabled, then passes
 * the event to child containers. When set to answer only repaints, other events reach the children
 * inside a group at the same rectangle.
 */
using UnityEngine;

[AddComponentMenu("XGUI/Texture with tex. coords")]
public class XGUITextureWithTexCoords : XGUIContainer
{
    #region Параметры (редактируемые)

    public bool useOnlyGuiRepaint = true;

    public bool alphaBland = true;
    /// <summary>
    /// Normalized UV rectangle: (0,0,1,1) covers the whole texture, (0,0,0.5,1) the left half.
    /// </summary>
    public Rect texCoords = new Rect(0f, 0f, 1f, 1f);

    #endregion

    #region MonoBehaviour Members

    public override void OnXGUI(Event current, XGUIContainer owner)
	{
		guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

		if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
            return;

        Rect position = containerSettings.CalculatePosition(owner, this, current);

        if (owner == null || _isInsideParentContainer)
        {
			if (useOnlyGuiRepaint && current.type != EventType.Repaint)
            {
                // реагируем только на репейнты
                GUI.BeginGroup(position);

                IterateContainers(current, this, false);

                GUI.EndGroup();
            }
            else
            {
                if (containerSettings == null) return;
                if (!guiContent.image) return;

                var cachedGuiColor = GUI.color;

                GUI.color = GUI.enabled && guiEnabled ? guiColor : new Color( guiColor.r, guiColor.g, guiColor.b, guiColor.a * .5f );

                GUI.DrawTextureWithTexCoords(position, guiContent.image, texCoords, alphaBland);

                // Restoring the cached color keeps the tint away from the children and later
                // controls.
                GUI.color = cachedGuiColor;

                IterateContainers(current, this, true);
            }
		}
	}

    #endregion
}

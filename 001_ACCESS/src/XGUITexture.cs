/*
 * Draws a texture in its computed rectangle, dimmed when disabled, then passes the event to child
 * containers. When set to answer only repaints, other events reach the children inside a group at
 * the same rectangle instead.
 */
using UnityEngine;

[AddComponentMenu("XGUI/Texture")]
public class XGUITexture : XGUIContainer
{
	#region Параметры (редактируемые)

	/// <summary>
	/// Passed to DrawTexture as the aspect; 0 uses the image's own ratio.
	/// </summary>
	[Range( 0f, 3f )]
	public float imageAspect = 0f;

	public bool useOnlyGuiRepaint = true;

	public ScaleMode scaleMode = ScaleMode.ScaleAndCrop;
	public bool alphaBland = true;

    #endregion

    #region MonoBehaviour Members

    public override void OnXGUI(Event current, XGUIContainer owner)
	{
		guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

		if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
            return;

		var position = containerSettings.CalculatePosition(owner, this, current);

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
                // With no image, nothing is drawn and the children are skipped for this event.
                if (!guiContent.image) return;

                var cachedGuiColor = GUI.color;

                // A disabled texture gets half the alpha, e.g. 0.8 becomes 0.4.
                GUI.color = GUI.enabled && guiEnabled ? guiColor : new Color( guiColor.r, guiColor.g, guiColor.b, guiColor.a * .5f );

                GUI.DrawTexture(position, guiContent.image, scaleMode, alphaBland, imageAspect);

                GUI.color = cachedGuiColor;

                IterateContainers(current, this, true);
            }
		}
    }

    #endregion
}

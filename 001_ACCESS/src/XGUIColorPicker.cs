/*
 * Picks selectedColor from the container's image at the mouse position on mouse down, up or drag
 * inside the last drawn rect. This runs after the base end-of-GUI handling.
 */
using UnityEngine;

[AddComponentMenu("XGUI/ColorPicker")]
public class XGUIColorPicker : XGUIContainer
{
    public Color selectedColor;

    private Vector2 mousePosition;

    public override void OnXGUIEnd(Event current, XGUIContainer owner)
    {
        base.OnXGUIEnd(current, owner);

        CheckColorPalette(current);
    }

    private void CheckColorPalette(Event current)
    {
        if (guiContent.image == null)
            return;

        // Converts GUI coordinates, where y grows downward, into texture pixels, where y grows
        // upward. For a rect at y 50 with height 100, a mouse y of 60 gives pixel row 90.
        mousePosition = new Vector2((int)(current.mousePosition.x - containerSettings.GetLastCalculatedPosition().x),
            (int)(containerSettings.GetLastCalculatedPosition().height - current.mousePosition.y + containerSettings.GetLastCalculatedPosition().y));

        if (!containerSettings.GetLastCalculatedPosition().Contains(current.mousePosition))
            return;

        switch (current.type)
        {
            case EventType.mouseDown:
            case EventType.mouseUp:
            case EventType.mouseDrag:
                Texture2D t = guiContent.image as Texture2D;
                selectedColor = t.GetPixel((int)mousePosition.x, (int)mousePosition.y);
                break;
        }
    }
}

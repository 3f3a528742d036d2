using UnityEngine;

/// <summary>
/// Example of usage 3D plane with RenderTexture as screen.
/// WORKS with coliders only on "Just Mesh"
/// </summary>
[ExecuteInEditMode]
public class XGUI3DScreen : MonoBehaviour
{
	/// <summary>
	/// Reference on the XGUIOnGUI script, that draws your GUI on PC
	/// </summary>
	public XGUIOnGUI xGuiOnGuiController;

	/// <summary>
	/// Shader should not caontains alpha, because we can't imagine how it could be usedful.
	/// For PC-renering only.
	/// </summary>
	public Material materialWithRenderTexture;

	private void Update()
	{
		// Keeps the material on the current render texture, which the controller may replace at
		// any time.
		if (xGuiOnGuiController && materialWithRenderTexture.mainTexture != xGuiOnGuiController.settings3D.renderTexture)
		{
			materialWithRenderTexture.mainTexture = xGuiOnGuiController.settings3D.renderTexture;
		}

		RaycastHit hit;

		// Only this object's collider is tested, up to 1000 units along the mouse ray.
		if (xGuiOnGuiController && collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000f))
		{
			// Texture coordinates have their origin at the bottom, GUI coordinates at the top, so
			// y is flipped: 0.2 becomes 0.8.
			Vector2 pixel = hit.textureCoord; pixel.y = 1f - pixel.y;

			xGuiOnGuiController.SendMessage("MouseOver3DScreen", pixel, SendMessageOptions.DontRequireReceiver);
		}
	}
}

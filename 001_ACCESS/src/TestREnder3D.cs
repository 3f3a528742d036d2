/*
 * Draws a GUI box on every OnGUI call. When render is on, each repaint pass is redirected into
 * renderTexture, cleared to transparent, and given a timestamped box.
 */
using UnityEngine;

public class TestREnder3D : MonoBehaviour {
	public RenderTexture renderTexture;
	public RenderTexture activeRenderTex;
	public bool render = false;
	// Use this for initialization
	void Start () {
		
	}
	
	void OnGUI () {
		GUI.Box(new Rect(100,100,200,100),"test 0");
		if(render && renderTexture != null && Event.current.type == EventType.Repaint)
		{
			activeRenderTex = RenderTexture.active;
			RenderTexture.active = renderTexture;

			GL.Clear(false, true, new Color(0.0f, 0.0f, 0.0f, 0.0f));

			Draw ();

			// Restores the previous target so later GUI drawing reaches the screen again.
			RenderTexture.active = activeRenderTex;
		}
	}
	
	void Draw()
	{
		GUI.Box(new Rect(100,100,200,100),"test " + Time.realtimeSinceStartup.ToString("f2"));
	}
}

/*
 * Draws a material's main texture as a tiled quad with immediate GL calls on Repaint, then draws
 * children over it. On other events it only opens a group at its rect and passes the event on, so
 * children still take input. The quad gets half alpha when GUI.enabled or guiEnabled is false.
 */
using UnityEngine;

[AddComponentMenu("XGUI/Material")]
public class XGUIMaterial : XGUIContainer
{
    public Material material;

    [Range(1, 10)]
    public float tilingX = 1;
    [Range(1, 10)]
    public float tilingY = 1;
    public bool pixelPerfect = true;

    private bool useOnlyGuiRepaint =true;
    public override void OnXGUI(Event current, XGUIContainer owner)
    {

        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

        // Returns on every event when material is null, because && binds tighter than ||.
        if (!guiEnabledInHierarchy && current.type != EventType.Repaint || material == null)
        {
            return;
        }


        Rect position =containerSettings.CalculatePosition(owner, this, current);

        if (owner== null || _isInsideParentContainer)
        {
            if (useOnlyGuiRepaint && current.type!=EventType.Repaint)
            {
                // This group matches the one IterateContainers opens on Repaint at the cached
                // rect, hence beginGroup false.
                GUI.BeginGroup(position);
                IterateContainers(current, this, false);
                GUI.EndGroup();
                return;
            }

            if (containerSettings == null || material.mainTexture==null)
            {
                return;
            }

            // Without pixelPerfect, the texture repeats tilingX by tilingY times across the rect.
            float tilingWidth=tilingX;
            float tilingHeight=tilingY;

            if (pixelPerfect)
            {
                // pixelPerfect maps texels to pixels: a 256-wide rect over a 128-wide texture with
                // tilingX 1 repeats it twice.
                tilingWidth=(position.width/material.mainTexture.width)*tilingX;
                tilingHeight = (position.height / material.mainTexture.height) * tilingY; 
            }

            GL.PushMatrix();
            material.SetPass(0);
            GL.Begin(GL.QUADS);
            
            GL.Color( GUI.enabled && guiEnabled ? guiColor : new Color(guiColor.r, guiColor.g, guiColor.b, guiColor.a * (0.5f)));
            // Texture v is 0 on the rect's bottom edge (yMax) and tilingHeight on its top edge
            // (yMin).
            GL.TexCoord2(0, 0);
            GL.Vertex3(position.xMin, position.yMax, 0);
            GL.TexCoord2(0, tilingHeight);
            GL.Vertex3(position.xMin, position.yMin, 0);
            GL.TexCoord2(tilingWidth, tilingHeight);
            GL.Vertex3(position.xMax, position.yMin, 0);
            GL.TexCoord2(tilingWidth, 0);
            GL.Vertex3(position.xMax, position.yMax, 0);
            GL.End();
            GL.PopMatrix();

            IterateContainers(current, this);
        }

        

       
    }

  
}

/*
 * A button container that, when clicked, invokes onButtonPressed. It then sends every name in
 * unityMessages to every non-null target object, either up that object's hierarchy or to the
 * object alone, with sendMessageOptions. It is drawn when it has no owner or lies inside its
 * parent, and its child containers are processed afterwards.
 */
using System;
using UnityEngine;

[AddComponentMenu("XGUI/Button Unity Message")]
public class XGUIButtonUnityMessage : XGUIContainer
{
    public string[] unityMessages;

    public GameObject[] targetObjects;

    public bool sendMessageUpwards;
    public SendMessageOptions sendMessageOptions;

    public Action onButtonPressed;

    // Visualize button and call back if necessary.
    public override void OnXGUI(Event current, XGUIContainer owner = null)
    {
        // Completely skip component if null
        if (containerSettings == null)
            return;

        // Completely skip if unabled
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);
        if (!guiEnabledInHierarchy && current.type != EventType.repaint)
            return;


        Rect position = containerSettings.CalculatePosition(owner, this, current);

        if (owner == null || _isInsideParentContainer)
        {
            var style = GetStyle();

            if (GUI.Button(position, guiContent, style ?? GUI.skin.button))
            {
                if (onButtonPressed != null)
                    onButtonPressed();

                // Null arrays count as empty, so a missing list simply sends nothing.
                var targetCount = targetObjects != null ? targetObjects.Length : 0;
                var messageCount = unityMessages != null ? unityMessages.Length : 0;

                // Messages form the outer loop and targets the inner one. With messages A, B and
                // targets X, Y, the order is A to X, A to Y, B to X, B to Y.
                for (int i = 0; i < messageCount; i++)
                {
                    for (int j = 0; j < targetCount; j++)
                    {
                        if (sendMessageUpwards && targetObjects[j] != null)
                        {
                            targetObjects[j].SendMessageUpwards(unityMessages[i], sendMessageOptions);
                        }
                        else if (targetObjects[j] != null)
                        {
                            targetObjects[j].SendMessage(unityMessages[i], sendMessageOptions);
                        }
                    }
                }
            }

            IterateContainers(current, this, true);
        }
    }
}

/*
 * Hooks an XGUIButton so that a press performs the action chosen by mode. The actions are: scroll
 * to top or bottom, ask the show manager to rebuild with count children and jump to the end,
 * toggle two sets of containers, or toggle full screen. Start chains the handler onto any callback
 * that is already set instead of replacing it.
 */
namespace XGUISHOWREAL
{
    using UnityEngine;

    public class XGUI_ShowScrollViewButton : MonoBehaviour
    {
        public Mode mode;
        public XGUIButton button;

        public XGUIScrollViewMobile scroll;
        public XGUI_ShowScrollView showManager;

        public int count;
        public XGUIContainer[] deactivateOnClose;
        public XGUIContainer[] activateOnClose;


        public enum Mode
        {
            up,
            down,
            count,
            close,
            fullScreen
        }

        private void Start()
        {
            // In fullScreen mode the button object is deactivated at start.
            if (mode == Mode.fullScreen)
            {
                button.gameObject.SetActive(false);
            }
            // Using += keeps handlers that other scripts attached earlier.
            if (button.onButtonPressed != null)
            {
                button.onButtonPressed += OnButtonPressed;
            }
            else
            {
                button.onButtonPressed = OnButtonPressed;
            }
        }

        private void OnButtonPressed()
        {
            switch (mode)
            {
                case Mode.up:
                    scroll.StopAllCoroutines();
                    scroll.scrollPosition.y = 0;
                    break;
                case Mode.down:
                    scroll.StopAllCoroutines();
                    scroll.scrollPosition.y = 1000000;
                    break;
                case Mode.count:
                    showManager.UpdateChildrens(count);
                    scroll.scrollPosition.y = int.MaxValue;
                    break;
                case Mode.close:
                    // Both lists are toggled rather than set, so pressing again restores the
                    // previous state.
                    foreach (var cont in deactivateOnClose)
                    {
                        cont.gameObject.SetActive(!cont.gameObject.activeInHierarchy);
                    }
                    foreach (var cont in activateOnClose)
                    {
                        cont.gameObject.SetActive(!cont.gameObject.activeInHierarchy);
                    }
                    break;
                case Mode.fullScreen:
                    if (!Screen.fullScreen)
                    {
                        // Switches to full screen at the last entry of Screen.resolutions, which
                        // in Unity's ascending ordering is the largest.
                        Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width,
                            Screen.resolutions[Screen.resolutions.Length - 1].height, true);
                    }
                    else
                    {
                        Screen.fullScreen = false;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}

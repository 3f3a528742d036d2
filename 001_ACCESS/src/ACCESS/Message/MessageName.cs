/*
 * Message identifiers for game, menu, demo and GUI layout events. Each has an explicit integer, so
 * its number stays fixed when members are added, removed or reordered. Regions only group the
 * source and leave values untouched. Casting an integer that matches no member gives an unnamed
 * value, not an error.
 */
using ACCESS.Message;

namespace ACCESS.Message
{
    public enum MessageName
    {
        /// <summary>
        /// NONE is zero, so it is the value of any MessageName field never assigned.
        /// </summary>
        NONE = 0,

        Game_Start = 1,
        Game_End = 2,

        /// <summary>
        /// Game messages use large positive and negative numbers; the sign means nothing to the
        /// enum itself.
        /// </summary>
        Game_Buildings_UnSelectBuilding = -791137744,
        Game_Towers_Gun_SelectGun01 = -1017190111,
        Game_Towers_Gun_UnSelectGun01 = -793817911,
        Game_Towers_Gun_BuildGun01 = 863160619,
        Game_Towers_Gun_GunMenu01 = 621412623,

        #region Menu

        Game_Common_ArsenalBack = -880972945,
        Game_Common_TerminalBack = -1265510750,
        Game_Common_ResearchBack = 2125724363,
        Game_Common_ClickOnField = -1271154189,

        Game_Build_OpenBuidlMenu = 10797323,
        Game_Arsenal_OpenArsenalMenu = 878763103,
        Game_HallOfFame_OpenHallOfFameMenu = -1403528054,
        Game_Research_OpenReseachMenu = -158189578,
        Game_Bank_OpenBankMenu = -1471919011,

        #region Shaft

        Game_Shaft_SelectShaft = 1165690999,
        Game_Shaft_UnSelectShaft = -2095799789,

        #endregion

        #region Terminal

        Game_Buildings_Terminal_OpenFrameStartLevel = -1961374329,
        Game_Buildings_Terminal_CloseFrameStartLevel = -2101802439,

        Game_Buildings_Terminal_OpenTerminalSelectMenu = -125345523,

        Game_Buildings_SouthTerminal_SelectSouthTerminal = 1332849347,
        Game_Buildings_SouthTerminal_UnSelectSouthTerminal = -1232655343,
        Game_Buildings_SouthTerminal_BuildSouthTerminal = 1901944808,

        Game_Buildings_NorthTerminal_SelectNorthTerminal = -1897163020,
        Game_Buildings_WestTerminal_SelectWestTerminal = 1994405070,
        Game_Buildings_EastTerminal_SelectEastTerminal = -17197110,

        #endregion

        #region CommandCenter

        Game_Buildings_Base_SelectCommandCenter = -284399305,

        #endregion

        #region Bank

        Game_Bank_Buy50Tau = -1894147990,

        #endregion

        #endregion

        #region Demo

        /// <summary>
        /// Demo button messages come in triples, plain, Down and Up, for the left and the right
        /// button.
        /// </summary>
        Demo_Button_LButton = -57495457,
        Demo_Button_LButtonDown = -1712890333,
        Demo_Button_LButtonUp = 234416977,
        Demo_Button_RButton = 722827273,
        Demo_Button_RButtonDown = 557958097,
        Demo_Button_RButtonUp = -1646423113,

        Demo_Checkbox_ShowObjCheckChanged = 1118998066,

        Demo_List_BoxSelChanged = -759251731,
        Demo_List_BoxSelSet = -881947039,

        /// <summary>
        /// Slide panel messages take one consecutive block, 2000 to 2008, so page N's switch
        /// message is 1999 + N and its set message is 2002 + N.
        /// </summary>
        Demo_SlidePanel_SwitchPage1 = 2000,
        Demo_SlidePanel_SwitchPage2 = 2001,
        Demo_SlidePanel_SwitchPage3 = 2002,

        Demo_SlidePanel_SetPage1 = 2003,
        Demo_SlidePanel_SetPage2 = 2004,
        Demo_SlidePanel_SetPage3 = 2005,

        Demo_SlidePanelAddPage_AddFront = 2006,
        Demo_SlidePanelAddPage_AddBack = 2007,

        Demo_SlidePanelAddPage_Recreate = 2008,

        #endregion

        #region CustomGUILayout

        /// <summary>
        /// Vertical scrollbar messages take 1100 to 1106 and horizontal ones 1110 to 1116, in the
        /// same order, so each horizontal value is its vertical counterpart plus 10.
        /// </summary>
        Access_GUILayout_VScrollbarUButtonDown = 1100,
        Access_GUILayout_VScrollbarUButtonUp = 1101,
        Access_GUILayout_VScrollbarUButton = 1102,
        Access_GUILayout_VScrollbarDButtonDown = 1103,
        Access_GUILayout_VScrollbarDButtonUp = 1104,
        Access_GUILayout_VScrollbarDButton = 1105,
        Access_GUILayout_VScrollbarAreaClick = 1106,
        /// <summary>
        /// Text input and combo text entry use 1001 and 1000, while the other combo messages use
        /// large numbers.
        /// </summary>
        Access_GUILayout_TextInputGetFocus = 1001,
        Access_GUILayout_ComboButtonDown = 866140352,
        Access_GUILayout_ComboSelChanged = -1665097430,
        Access_GUILayout_ComboSelSet = -1342147721,
        Access_GUILayout_ComboTextEnter = 1000,

        Access_GUILayout_HScrollbarLButtonDown = 1110,
        Access_GUILayout_HScrollbarLButtonUp = 1111,
        Access_GUILayout_HScrollbarLButton = 1112,
        Access_GUILayout_HScrollbarRButtonDown = 1113,
        Access_GUILayout_HScrollbarRButtonUp = 1114,
        Access_GUILayout_HScrollbarRButton = 1115,
        Access_GUILayout_HScrollbarAreaClick = 1116,

        #endregion
    }
}

/*
 * Nested static classes mirror the underscore-separated segments of MessageName members, each
 * level a class and the last segment a const equal to the enum member, so a message can be picked
 * by walking the path.
 */
namespace ACCESS.Message
{
    /// <summary>
    /// MessageName members as dotted paths (Game_Shaft_SelectShaft is Game.Shaft.SelectShaft).
    /// </summary>
    public static class Message2VisualStudio
    {
        /// <summary>
        /// Being consts, these compile to the enum values themselves, so passing
        /// Game.Shaft.SelectShaft to Manager.MessageRegister is identical to passing
        /// MessageName.Game_Shaft_SelectShaft.
        /// </summary>
        public static class Game
        {
            public static class Towers
            {
                public static class Gun
                {
                    public const MessageName BuildGun01 = MessageName.Game_Towers_Gun_BuildGun01;
                    public const MessageName SelectGun01 = MessageName.Game_Towers_Gun_SelectGun01;
                    public const MessageName UnSelectGun01 = MessageName.Game_Towers_Gun_UnSelectGun01;
                }
            }

            public static class Buildings
            {
                /// <summary>
                /// UnSelectBuilding sits on Buildings itself, beside the nested Base class, because
                /// its member name has no segment after Buildings.
                /// </summary>
                public const MessageName UnSelectBuilding = MessageName.Game_Buildings_UnSelectBuilding;

                public static class Base
                {
                    public const MessageName SelectCommandCenter = MessageName.Game_Buildings_Base_SelectCommandCenter;
                }
            }

            public static class Common
            {
                public const MessageName ClickOnField = MessageName.Game_Common_ClickOnField;
            }

            public static class Shaft
            {
                public const MessageName SelectShaft = MessageName.Game_Shaft_SelectShaft;
                public const MessageName UnSelectShaft = MessageName.Game_Shaft_UnSelectShaft;
            }
        }
    }
}

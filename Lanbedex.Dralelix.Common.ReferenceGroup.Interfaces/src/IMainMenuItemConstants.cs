namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// Constants of main menu items and screens.
    /// </summary>
    public class IMainMenuItemConstants
    {
        /// <summary>
        /// What follows a menu item: nothing, or another menu (by id).
        /// </summary>
        public enum NextObjectType
        {
            NONE,
            MENUID
        }

        /// <summary>
        /// Where a screen's input comes from; stored as 0, 1, 2.
        /// </summary>
        public enum ScreenInputType
        {
            database,
            staticList,
            userInput
        }

        /// <summary>
        /// How a menu item's primary token is chosen; stored as 0 to 5.
        /// </summary>
        public enum PrimaryTokenModeType
        {
            basedOnConfig,
            assignGroupLoadOne,
            assignGroupLoadAll,
            removeAll,
            ignore,
            selectFromScreenSequence
        }
    }
}

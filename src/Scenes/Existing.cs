namespace Scenes
{
    // Scenes that can be loaded by name
    public enum Existing
    {
        /// <summary>
        /// Values used as scene names via ToString.
        /// </summary>
        FRAME = 0,
        MENU = 1,
        GAME = 2
    }
}

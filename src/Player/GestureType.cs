namespace PelviDor.Dribbling.Scripts.Player
{
    public enum GestureType
    {
        /// <summary>
        /// Each gesture matches the GestureType of a TrickDef in the scene's trick list.
        /// </summary>
        SwipeUp,
        SwipeDown,
        SwipeLeft,
        SwipeRight
    }
}

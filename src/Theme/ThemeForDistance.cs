using System;

namespace PelviDor.Dribbling.Scripts.Theme
{
    /// <summary>
    /// The theme used from FromDistance (inclusive) to ToDistance (exclusive).
    /// </summary>
    [Serializable]
    public class ThemeForDistance
    {
        public float FromDistance;
        public float ToDistance;
        public Theme Theme;
    }
}

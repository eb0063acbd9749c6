// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Utilities): the editor attribute the
// game marks fields with, and the null check that also sees destroyed objects.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SceneObjectsOnlyAttribute : Attribute
    {
    }
}

namespace Sirenix.Utilities
{
    public static class UnityExtensions
    {
        /// <summary>True for null and for a destroyed object.</summary>
        public static bool SafeIsUnityNull(this UnityEngine.Object obj) => obj == null;
    }
}

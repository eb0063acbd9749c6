using UnityEngine;

namespace PelviDor.Dribbling.Scripts.EditorAttribute
{
    /// <summary>
    /// Shows a string field as a choice of the project's sorting layers.
    /// </summary>
    public class SortingLayerAttribute : PropertyAttribute
    {
    }
}

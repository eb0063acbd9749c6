using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Entity
{
    /// <summary>
    /// An entity drawn by its own renderer that can die and come back to life.
    /// </summary>
    public class DynamicEntity : BaseEntity
    {
        protected Renderer MainRenderer { get; private set; }

        protected void Start()
        {
            MainRenderer = GetComponent<Renderer>();
        }

        /// <summary>
        /// Restores the living look after a death; a plain entity has nothing to restore.
        /// </summary>
        protected virtual void Alive()
        {
        }
    }
}

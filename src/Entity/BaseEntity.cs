using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Entity
{
    /// <summary>
    /// Anything spawned in a block; the player's activator activates it when it comes near.
    /// </summary>
    public class BaseEntity : MonoBehaviour
    {
        public void Activate()
        {
            Debug.Log("[BaseEntity] Activate " + name);
            var animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("Activate");
            }
        }

        /// <summary>
        /// Removes the entity, e.g. an opponent hit by the ball.
        /// </summary>
        protected internal virtual void Kill()
        {
            Destroy(gameObject);
        }
    }
}

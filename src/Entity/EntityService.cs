/*
 * Spawns collision effects. Awake publishes this object as Instance, and a later one replaces it.
 * NewCollision copies CollisionPrefab under this object at a world position and scale.
 */
using UnityEngine;

namespace PelviDor.Dribbling.Scripts.Entity
{
    public class EntityService : MonoBehaviour
    {
        public GameObject CollisionPrefab;

        public static EntityService Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public void NewCollision(Vector3 position, Vector3 scale)
        {
            var collision = Instantiate(CollisionPrefab, transform, false);
            collision.transform.position = position;
            collision.transform.localScale = scale;
        }
    }
}

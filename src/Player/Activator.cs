/*
 * Trigger handler that activates any entity entering this object's 2D trigger and ignores
 * colliders that carry no BaseEntity.
 */
using JetBrains.Annotations;
using Sirenix.Utilities;
using UnityEngine;
using PelviDor.Dribbling.Scripts.Entity;

namespace PelviDor.Dribbling.Scripts.Player {
  public class Activator : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D other) {
      Debug.Log("[Activator] Trigger with " + other.transform.name);
      var entity = other.gameObject.GetComponent<BaseEntity>();
      if (entity.SafeIsUnityNull()) {
        return;
      }
      entity.Activate();
    }
  }
}

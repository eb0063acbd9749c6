/*
 * Passes collectables that enter this trigger to the parent player, ignoring colliders that carry
 * none.
 */
using JetBrains.Annotations;
using Sirenix.Utilities;
using UnityEngine;
using PelviDor.Dribbling.Scripts.Entity;

namespace PelviDor.Dribbling.Scripts.Player {
  public class Collector : MonoBehaviour {
    private Player _player;

    private void Start() {
      _player = GetComponentInParent<Player>();
    }

    private void OnTriggerEnter2D(Collider2D other) {
      Debug.Log("[Collector] Trigger with " + other.transform.name);
      var collectable = other.gameObject.GetComponent<Collectable>();
      if (collectable.SafeIsUnityNull()) {
        return;
      }
      // The collider is disabled before collecting, so the same item cannot trigger again on a
      // later overlap.
      other.enabled = false;
      collectable.Collect(_player);
    }
  }
}

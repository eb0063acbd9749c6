/*
 * On a 2D collision with an object tagged Opponent, this kills that entity and the player and
 * requests a collision effect at the ball's position.
 */
using UnityEngine;
using PelviDor.Dribbling.Scripts.Entity;

namespace PelviDor.Dribbling.Scripts.Player {
  public class Ball : MonoBehaviour {
    private Player _player;
    public Vector3 CollsionScale = new Vector3(.5f, .5f, .5f);

    private void Start() {
      // The player is looked up on this object or its parents.
      _player = GetComponentInParent<Player>();
    }

    private void OnCollisionEnter2D(Collision2D other) {
      if (!other.gameObject.CompareTag("Opponent")) {
        return;
      }

      Debug.Log("[Ball] Colliding with " + other.transform.name);

      other.gameObject.GetComponent<BaseEntity>().Kill();
      _player.Kill();
      EntityService.Instance.NewCollision(transform.position, CollsionScale);
    }
  }
}

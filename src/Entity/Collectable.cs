/*
 * Turns this object into a pickup: when a player collects it, it plays its "Collecting" animation
 * trigger, jumps toward the player, plays a sound and applies each listed reward. It destroys
 * itself once CollectionEnded is invoked, which nothing here calls directly.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using PelviDor.Dribbling.Scripts.Player;

namespace PelviDor.Dribbling.Scripts.Entity
{
    public class Collectable : MonoBehaviour
    {
        private Animator _animator;
        public List<CollectableEntry> Collectables;
        public AudioClip CollectSound;

        /// <summary>
        /// Collect depends on _animator being set here, so it must not run before Start.
        /// </summary>
        private void Start() => _animator = GetComponent<Animator>();

        public void Collect(Player.Player player)
        {
            _animator.SetTrigger("Collecting");

            // One jump of height 1 lasting 0.2 seconds, aimed at where the player stands right
            // now.
            transform.DOJump(player.transform.position, 1, 1, 0.2f);
            player.PlaySound(CollectSound);

            foreach (var collectable in Collectables)
            {
                switch (collectable.Type)
                {
                    case CollectableType.Stamina:
                        player.CollectStamina(collectable.Value);
                        break;
                    case CollectableType.Star:
                        player.AddStars(collectable.Value);
                        break;
                    case CollectableType.Points:
                        player.AddPoints(collectable.Value);
                        break;
                    default:
                        // An unknown type throws here; rewards earlier in the list have already
                        // been applied and later ones are skipped.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        [UsedImplicitly]
        public void CollectionEnded() => Destroy(gameObject);
    }
}

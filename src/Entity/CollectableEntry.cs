/*
 * Pairs one collectable kind with its amount, such as Stamina 20.
 */
using System;

namespace PelviDor.Dribbling.Scripts.Entity
{
    [Serializable]
    public class CollectableEntry
    {
        public CollectableType Type;
        public int Value;
    }
}

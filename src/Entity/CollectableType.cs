/*
 * Kinds of reward a collectable can give: stamina, star, points.
 */
namespace PelviDor.Dribbling.Scripts.Entity
{
    public enum CollectableType
    {
        Stamina,
        Star,
        Points
    }
}

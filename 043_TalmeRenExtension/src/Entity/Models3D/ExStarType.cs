/*
 * Ten star kinds. StarModel parses the entity's type string into this enum.
 */
namespace TalmeRen.Extension.Entity.Models3D
{
    public enum ExStarType
    {
        Sun = 0,
        Mercury = 1,
        Venus = 2,
        Earth = 3,
        Moon = 4,
        Mars = 5,
        Jupiter = 6,
        Saturn = 7,
        Uranus = 8,
        Neptune = 9,
    }
}

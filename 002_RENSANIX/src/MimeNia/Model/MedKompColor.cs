/*
 * Six values numbered 0 to 5 by declaration order, so reordering renumbers them.
 */
namespace MimeNia.Model
{
    public enum MedKompColor
    {
        Anthrazit, // 0
        Beige, // 1
        Karamell, // 2
        Marine, // 3
        Schwarz, // 4
        Natur // 5
    }
}

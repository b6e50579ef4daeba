/*
 * Three values numbered 0 to 2 by declaration order, matching their comments.
 */
namespace MimeNia.Model
{
    public enum MedKompFormType
    {
        AD, // 0
        AG, // 1
        AT  // 2
    }
}

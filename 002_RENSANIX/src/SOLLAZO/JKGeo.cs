/*
 * Declares an empty public class with no members or behaviour.
 */
namespace SOLLAZO
{
    public class JKGeo
    {
    }
}

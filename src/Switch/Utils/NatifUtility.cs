/*
 * Declares an empty class with no members in this namespace.
 */
namespace Switch.Utils
{
    public class NatifUtility
    {
    }
}

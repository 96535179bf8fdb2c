/*
 * Declares an empty class with no members in this namespace.
 */
namespace Localization.Localization.Tools
{
    public class Localization_ShortCut
    {
    }
}

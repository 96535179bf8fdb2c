// Stand-in for UnityExtensions' inspector attribute (UnityExtensions): [ReorderableList] only
// changes how the editor draws a list, so it carries nothing here.
using UnityEngine;

namespace UnityExtensions
{
    public class ReorderableListAttribute : PropertyAttribute { }
}

// Stand-in for Rewired (Rewired): controllers, controller templates (empty: only the project's own
// IFlightPedalsTemplate names them) and the inspector attribute for action ids.
using System;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    public class Controller
    {
        internal Controller(int id, string name, ControllerType type, Guid hardwareTypeGuid)
        {
            this.id = id;
            this.name = name;
            this.type = type;
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        public Guid hardwareTypeGuid { get; }
    }

    public interface IControllerTemplate { }
    public interface IControllerTemplateElement { }
    public interface IControllerTemplateAxis : IControllerTemplateElement { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : UnityEngine.PropertyAttribute
    {
        public ActionIdPropertyAttribute(Type type) { this.Type = type; }
        public Type Type { get; }
    }
}

/*
 * Reads, writes and invokes members by name through reflection, including static and non-public
 * ones. Each helper looks the member up on the target's runtime type, or on the given type for
 * static fields, and acts on it at once. No state is kept between calls.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

internal static class ReflectionHelper {

    /// <summary>
    /// The delegate takes the event's own handler type, bound to target and handler. Removal works
    /// because a delegate rebuilt from the same target and method compares equal to the one added.
    /// </summary>
    internal static void SetEventHandler(this object target, object source, MethodInfo handler, string eventName, bool add) {
        EventInfo eventInfo = source.GetType().GetEvent(eventName);
        if (add) {
            eventInfo.AddEventHandler(source, Delegate.CreateDelegate(eventInfo.EventHandlerType, target, handler));
        } else {
            eventInfo.RemoveEventHandler(source, Delegate.CreateDelegate(eventInfo.EventHandlerType, target, handler));
        }
    }

    /// <summary>
    /// The instance passed is null, so the named field must be static.
    /// </summary>
    internal static object GetStaticField(Type type, string name) {
        return type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField).GetValue(null);
    }

    internal static object GetField(object target, string name) {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField).GetValue(target);
    }

    /// <summary>
    /// Returns the value read back after writing, not the argument.
    /// </summary>
    internal static object SetField(object target, string name, object value) {
        FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.SetField);
        field.SetValue(target, value);
        return field.GetValue(target);
    }

    internal static object GetProperty(object target, string name) {
        return target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target, null);
    }

    internal static object SetProperty(object target, string name, object value) {
        PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        // A read-only property is left unchanged and its current value is returned.
        if (null != property && property.CanWrite) {
            property.SetValue(target, value, null);
        }
        return property.GetValue(target, null);
    }

    /// <summary>
    /// The method is found by name alone, so the arguments must fit that one method. The default of
    /// null suits a method with no parameters.
    /// </summary>
    internal static object InvokeMethod(object target, string name, object[] arguments = null) {
        return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, arguments);
    }
}

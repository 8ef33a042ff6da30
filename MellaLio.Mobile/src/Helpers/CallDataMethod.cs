/*
 * Trigger action that looks up, by reflection, a public parameterless method named by Method on
 * the sending element and invokes it; nothing happens when no such method exists.
 */
using System.Reflection;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile.Helpers;

public class CallDataMethod : TriggerAction<VisualElement>
{
    public string Method { get; set; }

    protected override void Invoke(VisualElement sender)
    {
        MethodInfo method = sender.GetType().GetRuntimeMethod(Method, new System.Type[] { });

        if (method != null && method.GetParameters().Length == 0)
        {
            method.Invoke(sender, null);
        }
    }
}

/*
 * Forwards a game event to an Animator parameter. On Start it builds the argument array from the
 * serialized settings, picks the matching Animator setter by reflection, resolves the event type
 * from its name and subscribes Apply to the transient event service. Each time that event fires,
 * Apply invokes the setter, and unless fireEveryTime is set it unsubscribes after the first call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public sealed class AnimatorEventListener : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    [EventName]
    private string eventName;

    [SerializeField]
    private string parameterName;

    [SerializeField]
    private AnimatorControllerParameterType parameterType;

    [SerializeField]
    private int intValue;

    [SerializeField]
    private float floatValue;

    [SerializeField]
    private bool boolValue;

    [SerializeField]
    private bool fireEveryTime;

    private MethodInfo method;
    /// <summary>
    /// Holds the parameter name first, then the value for Int, Float or Bool; a Trigger gets only
    /// the name.
    /// </summary>
    private object[] arguments;
    private System.Type eventType;

    public void Apply()
    {
        method.Invoke(animator, arguments);
        if (!fireEveryTime)
        {
            // A new delegate for the same instance method compares equal to the one added in
            // Start, so this removes that subscription.
            System.Action handler = Apply;
            GlobalState.EventService.Transient.RemoveEventHandler(eventType, handler);
        }
    }

    private void Start()
    {
        // Must run before GetApplicableMethod, which reads the runtime types of these arguments to
        // choose the overload.
        arguments = GetArguments();
        method = GetApplicableMethod();
        // eventName has to be a type name that Type.GetType can resolve from here.
        eventType = System.Type.GetType(eventName);
        GlobalState.EventService.Transient.AddEventHandler(eventType, Apply);
    }

    private MethodInfo GetApplicableMethod()
    {
        string methodName;
        // Example: a Trigger with boolValue false maps to ResetTrigger; Int maps to SetInteger
        // because the enum name is Int; any other case appends the enum name, giving SetFloat,
        // SetBool or SetTrigger.
        if (parameterType == AnimatorControllerParameterType.Trigger && !boolValue)
        {
            methodName = "ResetTrigger";
        }
        else if (parameterType == AnimatorControllerParameterType.Int)
        {
            methodName = "SetInteger";
        }
        else
        {
            methodName = string.Format("Set{0}", parameterType.ToString());
        }

        // Boxed values report their runtime type, so a Float yields (string, float) and a Trigger
        // just (string).
        System.Type[] parameterTypes = arguments.Select(o => o.GetType()).ToArray();
        return animator.GetType().GetMethod(methodName, parameterTypes);
    }

    private object[] GetArguments()
    {
        List<object> result = new List<object>(2);
        result.Add(parameterName);
        if (parameterType == AnimatorControllerParameterType.Int)
        {
            result.Add(intValue);
        }
        else if (parameterType == AnimatorControllerParameterType.Float)
        {
            result.Add(floatValue);
        }
        else if (parameterType == AnimatorControllerParameterType.Bool)
        {
            result.Add(boolValue);
        }

        return result.ToArray();
    }
}

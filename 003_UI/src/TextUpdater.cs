using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class TextUpdater : MonoBehaviour
{
    public string format;
    public List<string> fields;
    protected Observable target;

    public Observable Target
    {
        get
        {
            return target;
        }
        set
        {
            // The old observable is dropped first so two targets never drive one text. The new one
            // updates at once.
            if (target != null)
            {
                target.RemoveListener(UpdateText);
            }

            target = value;

            if (target != null)
            {
                target.AddListener(UpdateText);
                UpdateText(target);
            }
        }
    }

    /// <summary>
    /// Manually calls UpdateText() as needed through the MonoBehaviour editor
    /// </summary>
    public void Refresh()
    {
        // With no target set, UpdateText gets null.
        UpdateText(Target);
    }

    protected virtual void OnDestroy()
    {
        if (target != null)
        {
            target.RemoveListener(UpdateText);
        }
    }

    /// <summary>
    /// Abstract method which declares how the subclass will display the text as per the costum format of string
    /// </summary>
    /// <param name="target"></param>
    protected abstract void UpdateText(Observable target);

    /// <summary>
    /// Used in the child classes to build the text before formatting it and displaying it on the required text component
    /// </summary>
    /// <returns></returns>
    protected virtual string BuildString()
    {
        // Each field name tries a public field first, then a property, else null. String.Format
        // shows null as empty, so "{0}/{1}" with one missing name gives "120/".
        Type fieldType = Target.GetType();
        List<object> args = new List<object>();

        foreach (string field in fields)
        {
            FieldInfo fieldInfo = fieldType.GetField(field);

            if (fieldInfo != null)
            {
                args.Add(fieldInfo.GetValue(Target));
            }
            else
            {
                PropertyInfo propertyInfo = fieldType.GetProperty(field);
                if (propertyInfo != null)
                {
                    var value = (propertyInfo.GetValue(Target, new object[0]));
                    args.Add(value);
                    // Side effect: reading TargetValue also sets TotalInitialBirds, and int.Parse
                    // throws on non-integer text.
                    if (field == "TargetValue")
                    {
                        Level.levelState.TotalInitialBirds = int.Parse(value.ToString());
                    }
                }
                else
                {
                    args.Add(null);
                }
            }
        }

        // Fields must cover every placeholder in format, or this throws FormatException.
        return string.Format(format, args.ToArray());
    }
}

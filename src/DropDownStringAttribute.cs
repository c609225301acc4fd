using UnityEngine;
using System.Reflection;
using System;

/// <summary>
/// Lists dropdown choices for a string field or property, either given directly or read from a
/// string[] member that the attribute looks up.
/// </summary>
[AttributeUsage (AttributeTargets.Field | AttributeTargets.Property)]
public class DropDownStringAttribute : PropertyAttribute {

    public string[] values = null;
    public Type type = null;
    public string memberName = null;

    /// <summary>
    /// Specify a list of strings to be shown in inspector as dropdown list
    /// </summary>
    /// <param name="values">list of strings. if not provided, any string will be fine</param>
    public DropDownStringAttribute(params string[] values) {

        // Called with no strings, values is an empty array rather than null, so
        // InitializeAttribute never looks up a member.
        if (values != null)
            this.values = values;
    }

    /// <summary>
    /// Specify the method/field/property name to get the strings list from
    /// </summary>
    /// <param name="memberName">method/property/field that return type is string[]</param>
    public DropDownStringAttribute(string memberName) {

        if (memberName != null)
            this.memberName = memberName;
    }

    /// <summary>
    /// Specify the method/field/property name to get the strings list from in an overrided type not the one in the attached script
    /// </summary>
    /// <param name="overrideType">the override type to get the memberName from</param>
    /// <param name="memberName">the method/field/property that return type is string[]</param>
    public DropDownStringAttribute(Type overrideType, string memberName) : this (memberName) {

        if (overrideType != null)
            type = overrideType;
    }

    /// <summary>
    /// Try to get the list of strings if memberName has been specified
    /// </summary>
    /// <param name="o">the propertydrawer object inspected</param>
    public void InitializeAttribute (UnityEngine.Object o) {

        // Runs only while values is null, so a found list is kept; a failed lookup is tried again
        // on the next call.
        if (values == null) {
            
            // With an override type the member is looked up as static and read with no owner;
            // otherwise as an instance member of the inspected object.
            Type t = (type != null) ? type : o.GetType();
            BindingFlags flags = (type != null) ? BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static : BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            UnityEngine.Object owner = (type != null) ? null : o;

            // Lookup order is method, then field, then property, and the first match wins. A
            // member that is not string[] leaves values null.
            MethodInfo method = t.GetMethod(memberName, flags);
            if (method != null) {

                values = method.Invoke(owner, null) as string[];
                return;
            }

            FieldInfo field = t.GetField(memberName, flags);
            if (field != null) {

                values = field.GetValue(owner) as string[];
                return;
            }

            PropertyInfo property = t.GetProperty(memberName, flags);
            if (property != null && property.GetGetMethod() != null)
                values = property.GetGetMethod().Invoke(owner, null) as string[];
        }
    }
}

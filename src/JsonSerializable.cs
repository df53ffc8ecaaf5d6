using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Used to mark class properties as json serializable.
/// When parsing a JSON object, properties decorated with this attribute will either
/// - be automatically loaded into the instance fields 
/// or
/// - be handled after <code>postJsonProcessing()</code>-ing the instance, if <code>option</code> is <code>JsonOption.Include</code>.
/// 
/// If <code>option</code> is <code>JsonOption.Exclude</code> the value within
/// the JSON object will never be used.
/// 
/// <code>containerType</code> is required for serializing and deserializing lists.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal class JsonSerializable : Attribute
{
    internal readonly string name;
    internal readonly JsonOption option;
    internal readonly Type containerType;

    /// <summary>
    /// Used to mark class properties as json serializable,
    /// using <code>JsonOption.Simple</code>.
    /// </summary>    
    /// <param name="name">The name of the json expected</param>
    internal JsonSerializable(string name)
    {
        this.name = name;
        this.option = JsonOption.Simple;
        this.containerType = null;
    }

    /// <summary>
    /// Used to mark class properties as serializable.
    /// </summary>    
    /// <param name="name">The name of the json expected</param>
	/// <param name="option">If marked with <code>JsonOption.Include</code>,
	/// value will be retrieved from the JSON object and copied into the object.
	/// Otherwise, if marked with <code>JsonOption.Exclude</code>, value will be ignored. 
	/// If marked with <code>JsonOption.Simple</code>, a mapping may suffice, with no extra handling.
    /// </param>
    internal JsonSerializable(string name, JsonOption option)
    {
        this.name = name;
        this.option = option;
        this.containerType = null;
    }

    /// <summary>
    /// Used to mark class properties as serializable,
    /// with value within the JSON object being used and
    /// parsed into a container with the given type.
    /// </summary>    
    /// <param name="name">The name of the json expected</param>
	/// <param name="option">If marked with <code>JsonOption.Include</code>,
	/// value will be retrieved from the JSON object and copied into the object.
	/// Otherwise, if marked with <code>JsonOption.Exclude</code>, value will be ignored. 
	/// If marked with <code>JsonOption.Simple</code>, a mapping may suffice, with no extra handling.
    /// </param>
    /// <param name="containerType">The container type associated with the json value.
    /// </param>
    internal JsonSerializable(string name, JsonOption option, Type containerType)
    {
        this.name = name;
        this.option = option;
        this.containerType = containerType;
        if (JsonOption.Exclude != option && containerType.IsPrimitive && typeof(string) != containerType && typeof(int) != containerType
            )
        {
        }
    }

    /// <summary>
    /// Looks up the serializable properties of the given Type object
    /// whose names appear in the given deprecated mapping.
    /// </summary>
    /// <param name="type">the Type object to check</param>
    /// <param name="deprecated">mapping of names to containerTypes that are deprecated</param>
    public static void CheckDeprecated(Type type, Dictionary<string, string> deprecated)
    {
        foreach (var prop in type.GetProperties(
                 BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            if (prop.MemberType != MemberTypes.Property)
            {
                continue;
            }
            JsonSerializable annotation = null;
            foreach (JsonSerializable a in
                     prop.GetCustomAttributes(typeof(JsonSerializable), false))
            {
                annotation = a;
                break;
            }
            if (null == annotation)
            {
                continue;
            }

            string name = annotation.name;
            if (deprecated.ContainsKey(name))
            {
            }
        }
    }
}

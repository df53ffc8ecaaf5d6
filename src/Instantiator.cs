using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds a nested prefab: on Awake it instantiates prefab as its child and sets the [SerializeProperty]
/// properties of the instance's components from jsonString (a JSON object of property name -> value).
/// </summary>
public class Instantiator : MonoBehaviour
{
	[AttributeUsage(AttributeTargets.Property)]
	public class SerializeProperty : Attribute {}

	[AttributeUsage(AttributeTargets.Property)]
	public class ReadOnlyProperty : Attribute {}

	public GameObject prefab;
	public string jsonString;

	GameObject instanceObject;
	InstantiatorTraits instanceTraits;

	public GameObject instance
	{
		get { return instanceObject; }
	}

	public InstantiatorTraits InstanceTraits
	{
		get { return instanceTraits; }
	}

	protected virtual void Awake()
	{
		if (instanceObject == null)
			CreateInstance();
		if (!string.IsNullOrEmpty(jsonString))
			ApplyParameters(jsonString.hashtableFromJson());
	}

	protected virtual void Update() {}

	public virtual void CreateInstance()
	{
		DestroyInstance();
		if (prefab == null)
			return;
		instanceObject = (GameObject)Instantiate(prefab);
		instanceObject.name = prefab.name;
		Transform t = instanceObject.transform;
		t.parent = transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = prefab.transform.localScale;
		instanceTraits = instanceObject.GetComponent<InstantiatorTraits>();
		if (instanceTraits != null)
			instanceTraits.Instantiator = this;
	}

	public void DestroyInstance()
	{
		if (instanceObject != null)
			DestroyImmediate(instanceObject);
		instanceObject = null;
		instanceTraits = null;
	}

	public GameObject GetInstance()
	{
		if (instanceObject == null)
			CreateInstance();
		return instanceObject;
	}

	public T GetInstance<T>() where T : Component
	{
		GameObject go = GetInstance();
		return go != null ? go.GetComponent<T>() : null;
	}

	// A reference to another Instantiator's instance is kept as the path of that Instantiator from the root.
	Component FindReferenced(string path, Type type)
	{
		Transform held = transform.root.Find(path);
		Instantiator holder = held != null ? held.GetComponent<Instantiator>() : null;
		return holder != null && holder.GetInstance() != null ? holder.GetInstance().GetComponent(type) : null;
	}

	/// <summary>Sets the [SerializeProperty] properties of the instance's components from a table of name -> value.</summary>
	public void ApplyParameters(object parameters)
	{
		IDictionary table = parameters as IDictionary;
		if (table == null || instanceObject == null)
			return;
		foreach (MonoBehaviour component in instanceObject.GetComponents<MonoBehaviour>())
		{
			foreach (PropertyInfo property in component.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!table.Contains(property.Name) || !property.CanWrite || !property.IsDefined(typeof(SerializeProperty), true))
					continue;
				object value = table[property.Name];
				Type type = property.PropertyType;
				if (type.IsEnum)
					value = value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt32(value));
				else if (value != null && !type.IsInstanceOfType(value))
				{
					if (typeof(Component).IsAssignableFrom(type))
						value = FindReferenced(value.ToString(), type);
					else if (!typeof(IConvertible).IsAssignableFrom(type))
						continue; // other objects are not kept in the table
					else
						value = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
				}
				property.SetValue(component, value, null);
			}
		}
	}
}

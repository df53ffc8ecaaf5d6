using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks items at random, each with a chance proportional to its weight.
/// </summary>
public class Lottery<T>
{
	readonly List<float> chances = new List<float>();
	readonly List<T> items = new List<T>();
	float total;

	public int Count
	{
		get { return items.Count; }
	}

	public void Add(float chance, T item)
	{
		chances.Add(chance);
		items.Add(item);
		total += chance;
	}

	public T PickRandomItem()
	{
		float pick = Random.value * total;
		for (int i = 0; i < items.Count; i++)
		{
			pick -= chances[i];
			if (pick < 0f)
				return items[i];
		}
		return items.Count > 0 ? items[items.Count - 1] : default(T);
	}
}

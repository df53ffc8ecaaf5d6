// Stand-in for NGUI 2.x (BetterList<T>): NGUI's growable list with a public buffer and size.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public IEnumerator<T> GetEnumerator ()
	{
		for (int i = 0; i < size; ++i) yield return buffer[i];
	}

	public void Add (T item)
	{
		if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
		buffer[size++] = item;
	}

	public void Clear () { size = 0; }

	public T[] ToArray ()
	{
		T[] list = new T[size];
		if (size > 0) Array.Copy(buffer, list, size);
		return list;
	}
}

// Stand-in for NGUI's BetterList<T> (headless, for this game's scripts).
using System;
using System.Collections.Generic;

public class BetterList<T>
{
	private T[] buffer = new T[0];
	public int size;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
		buffer[size++] = item;
	}

	public void Clear()
	{
		Array.Clear(buffer, 0, size);
		size = 0;
	}

	public bool Contains(T item)
	{
		return IndexOf(item) >= 0;
	}

	public bool Remove(T item)
	{
		int i = IndexOf(item);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) return;
		size--;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	/// <summary>
	/// Returns a fresh copy here; NGUI's BetterList trims its buffer and returns that buffer
	/// itself.
	/// </summary>
	public T[] ToArray()
	{
		T[] result = new T[size];
		Array.Copy(buffer, result, size);
		return result;
	}

	private int IndexOf(T item)
	{
		EqualityComparer<T> cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; i++) if (cmp.Equals(buffer[i], item)) return i;
		return -1;
	}
}

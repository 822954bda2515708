// Stand-in for the NGUI plug-in: NGUI's list over a growable array, with size and buffer exposed.
using System.Collections.Generic;

public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			System.Array.Resize(ref buffer, buffer == null ? 32 : buffer.Length * 2);
		}
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		if (buffer == null)
		{
			return false;
		}
		EqualityComparer<T> comp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
		{
			if (comp.Equals(buffer[i], item))
			{
				RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size)
		{
			return;
		}
		--size;
		System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	// Removes and returns the last item.
	public T Pop()
	{
		if (buffer == null || size == 0)
		{
			return default(T);
		}
		T item = buffer[--size];
		buffer[size] = default(T);
		return item;
	}

	public void Clear()
	{
		if (buffer != null)
		{
			System.Array.Clear(buffer, 0, size);
		}
		size = 0;
	}

	/// <summary>
	/// This stub returns a new array of exactly size items (an empty one when size is 0); NGUI
	/// instead trims buffer to size and returns buffer itself, or null when empty.
	/// </summary>
	public T[] ToArray()
	{
		T[] array = new T[size];
		if (size > 0)
		{
			System.Array.Copy(buffer, array, size);
		}
		return array;
	}

	public void Sort(System.Comparison<T> comparer)
	{
		if (size > 1)
		{
			System.Array.Sort(buffer, 0, size, Comparer<T>.Create(comparer));
		}
	}
}

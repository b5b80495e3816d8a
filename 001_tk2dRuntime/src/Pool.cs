/*
 * Creates a fixed number of objects up front with the caller's allocator and then lends them out
 * by moving each item between an inactive list and an active list. Enumerating the pool walks the
 * whole backing array, whether the items are active or not.
 */
using System.Collections;
using System.Collections.Generic;

public class Pool<T> : IEnumerable, IEnumerable<T> where T: class
{
	public delegate T AllocatorDelegate();
	
	private readonly T[] pool;
	private readonly List<T> activeItems;
	private readonly List<T> inactiveItems;
		
	public Pool(AllocatorDelegate allocator, int size)
	{
		pool = new T[size];
		activeItems = new List<T>(size);
		inactiveItems = new List<T>(size);
		
		for (int i = 0; i < size; i++)
		{
			pool[i] = allocator();
			inactiveItems.Add(pool[i]);
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public T Acquire()
	{
		if (inactiveItems.Count > 0)
		{
			T ret = inactiveItems[0];
				
			inactiveItems.Remove(ret);
			activeItems.Add(ret);
			return ret;
		}
			
		// The pool never grows, so this returns null once every item has been acquired.
		return null;
	}
		
	public void Release(T o)
	{
		inactiveItems.Add(o);
		activeItems.Remove(o);
	}
		
	public List<T> GetActiveItems()
	{
		return activeItems;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < pool.Length; i++)
		{
			yield return pool[i];
		}
	}
}

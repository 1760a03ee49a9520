/// <summary>
/// Wraps a generic List and adds push and pop at either end, access to the first and last items,
/// and an in-place shuffle. Indexing, insertion and removal pass straight through to the list.
/// </summary>
public class PhantomArrayList<T>
{
	private System.Collections.Generic.List<T> arrayList;


	public PhantomArrayList()
	{
		arrayList = new System.Collections.Generic.List<T> ();
	}

	public T this[int index]
	{
		get
		{
			return arrayList[index];	
		}

		set
		{
			arrayList[index] = value;
		}
	}

	public void Add(T o)
	{
		arrayList.Add(o);		
	}

	public void Insert(int pos, T o)
	{
		arrayList.Insert(pos, o);
	}

	public void Remove(T o)
	{
		arrayList.Remove(o);
	}

	public void RemoveAt(int pos)
	{
		arrayList.RemoveAt(pos);
	}

	public int Size()
	{
		return arrayList.Count;
	}

	public void Clear()
	{
		arrayList.Clear();
	}

	public bool Contains(T o)
	{
		return arrayList.Contains(o);
	}

	public void PushBack(T o)
	{
		arrayList.Add(o);		
	}

	public void PushFront(T o)
	{
		arrayList.Insert(0, o);
	}

	/// <summary>
	/// PopBack, PopFront, First and Last index the list directly, so on an empty list they throw
	/// ArgumentOutOfRangeException, as the List indexer does.
	/// </summary>
	public T PopBack()
	{
		T obj = arrayList[arrayList.Count -1];
		arrayList.RemoveAt(arrayList.Count - 1);
		return obj;
	}

	public T PopFront()
	{
		T obj = arrayList[0];
		arrayList.RemoveAt(0);
		return obj;
	}

	public T First()
	{
		return arrayList[0];
	}

	public T Last()
	{
		return arrayList[arrayList.Count - 1];
	}

	public void Shuffle()
	{
		// This is a Fisher–Yates shuffle. It walks down from the last index and swaps each slot
		// with a random index in [0, i], because Unity's integer Random.Range excludes its upper
		// bound; lists of zero or one items are left unchanged.
		for(int i = arrayList.Count - 1; i > 0; i--)
		{
			T temp = arrayList[i];
			int randomIndex = UnityEngine.Random.Range(0, i + 1);
			arrayList[i] = arrayList[randomIndex];
			arrayList[randomIndex] = temp;
		}
	}
}

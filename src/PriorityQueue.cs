/*
 * Holds items and priorities in two parallel lists sorted by descending priority. Every insert and
 * removal touches both lists at the same index, so they stay paired.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 優先佇列: priority大的在前, 相同時先進先出
/// </summary>
public class PriorityQueue<T> where T : class
{
	List<T> items = new List<T>();
	List<int> priorities = new List<int>();

	/// <summary>
	/// 最前面的項目, 空的時為null
	/// </summary>
	public T Front
	{
		get { return Item(0); }
	}

	public int Count
	{
		get { return items.Count; }
	}

	public void Enqueue(T item, int priority)
	{
		int index = 0;
		// Skipping past equal priorities keeps first-in-first-out order: enqueue A at 5 and then B
		// at 5, and B lands after A.
		while(index < priorities.Count && priorities[index] >= priority)
		{
			index++;
		}
		items.Insert(index, item);
		priorities.Insert(index, priority);
	}

	/// <summary>
	/// 移除該項目
	/// </summary>
	public void Dequeue(T item)
	{
		int index = items.IndexOf(item);
		if(index >= 0)
		{
			items.RemoveAt(index);
			priorities.RemoveAt(index);
		}
	}

	/// <summary>
	/// 第i個項目, 超出範圍為null
	/// </summary>
	public T Item(int i)
	{
		if(i < 0 || i >= items.Count)
		{
			return null;
		}
		return items[i];
	}
}

/*
 * Extension helpers for List, IList and arrays: null-skipping and unique adds, random picks, pops
 * from either end, null-tolerant counts, in-place shuffles of a whole or partial range, and a sort
 * that randomizes the order of ties. All randomness comes from MiscUtils.SysRandom.
 * SortAndRandomizeEqual relies on the range Shuffle overloads, run over each block of equal
 * elements.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 容器扩展方法类.
/// </summary>
public static class ContainersUtils
{
	#region List ----------------------------------------------------------

	/// <summary>
	/// 将元素加入到List中，元素不能为空.
	/// </summary>
	/// <param name="item">将要加入的元素.</param>
	public static void AddIfNotNull<T>(this List<T> list, T item)
	{
		if (item != null)
			list.Add(item);
	}

	public static void AddIfNotNull(this IList list, object item)
	{
		if (item != null)
			list.Add(item);
	}

	/// <summary>
	/// 将元素加入到列表中，确保加入的元素不与列表中的元素重复.
	/// </summary>
	/// <param name="item">将要加入的元素.</param>
	public static void AddUnique<T>(this List<T> list, T item)
	{
		// IndexOf is a linear search using Equals, so each add costs O(n).
		if (list.IndexOf(item) == -1)
			list.Add(item);
	}

	/// <summary>
	/// 获取一个随机的元素.
	/// 如果容器为Null或为空，则返回默认的元素（Null或0或false）.
	/// </summary>
	public static T GetRandomItem<T>(this T[] array)
	{
		if (array != null && array.Length > 0)
		{
			// Next's upper bound is exclusive, so the index falls in 0..Length-1.
			return array[MiscUtils.SysRandom.Next(0, array.Length)];
		}
		else
		{
			return default(T);
		}
	}

	/// <summary>
	/// 获取一个随机的元素.
	/// 如果容器为Null或为空，则返回默认的元素（Null或0或false）.
	/// </summary>
	public static T GetRandomItem<T>(this List<T> list)
	{
		if (list != null && list.Count > 0)
		{
			return list[MiscUtils.SysRandom.Next(0, list.Count)];
		}
		else
		{
			return default(T);
		}
	}

	/// <summary>
	/// Same to list[list.Count - 1].
	/// </summary>
	/// <value>The last.</value>
	public static T Last<T>(this List<T> list)
	{
		// An empty list throws ArgumentOutOfRangeException here, as do both Pop methods.
		return list[list.Count - 1];
	}

	/// <summary>
	/// 移除第一个元素并返回.
	/// </summary>
	public static T PopFirst<T>(this List<T> list)
	{
		T item = list[0];
		// RemoveAt(0) shifts every remaining element down by one.
		list.RemoveAt(0);
		return item;
	}

	/// <summary>
	/// 移除最后一个元素并返回.
	/// </summary>
	public static T PopLast<T>(this List<T> list)
	{
		int idx = list.Count - 1;
		T item = list[idx];
		list.RemoveAt(idx);
		return item;
	}

	#endregion

	#region Array+List ----------------------------------------------------

	/// <summary>
	/// 获取列表中元素的数量.
	/// 如果对象为NULL，则返回-1.
	/// </summary>
	public static int SafeCount(this IList list)
	{
		// Returning -1 keeps a null list apart from an empty one, which gives 0.
		return list == null ? -1 : list.Count;
	}

	/// <summary>
	/// 获取数组的长度.
	/// 如果对象为NULL，则返回-1.
	/// </summary>
	public static int SafeLength<T>(this T[] array)
	{
		return array == null ? -1 : array.Length;
	}

	/// <summary>
	/// 随机乱序的算法.
	/// </summary>
	public static void Shuffle<T>(this T[] array)
	{
		int n = array.Length;
		while (n > 1)
		{
			// Fisher–Yates: k is drawn from the not-yet-fixed part 0..n-1, then swapped into the
			// last slot of that part, which is fixed from then on.
			int k = MiscUtils.SysRandom.Next(0, n);
			n--;
			T temp = array[k];
			array[k] = array[n];
			array[n] = temp;
		}
	}

	/// <summary>
	/// 随机乱序的算法.
	/// </summary>
	public static void Shuffle<T>(this List<T> list)
	{
		int n = list.Count;
		while (n > 1)
		{
			int k = MiscUtils.SysRandom.Next(0, n);
			n--;
			T temp = list[k];
			list[k] = list[n];
			list[n] = temp;
		}
	}

	/// <summary>
	/// 随机乱序的算法【部分元素】.
	/// </summary>
	public static void Shuffle<T>(this T[] array, int idxFrom, int idxTo)
	{
		for (int n = idxTo; n > idxFrom; n--)
		{
			// Both bounds are inclusive: (2,5) shuffles indices 2 to 5, because Next(idxFrom, n +
			// 1) can return n.
			int k = MiscUtils.SysRandom.Next(idxFrom, n + 1);
			T temp = array[n];
			array[n] = array[k];
			array[k] = temp;
		}
	}

	/// <summary>
	/// 随机乱序的算法【部分元素】.
	/// </summary>
	public static void Shuffle<T>(this List<T> list, int idxFrom, int idxTo)
	{
		for (int n = idxTo; n > idxFrom; n--)
		{
			int k = MiscUtils.SysRandom.Next(idxFrom, n + 1);
			T temp = list[n];
			list[n] = list[k];
			list[k] = temp;
		}
	}

	/// <summary>
	/// 排序，然后将排序相同的随机乱序.
	/// </summary>
	public static void SortAndRandomizeEqual<T>(this T[] array, System.Comparison<T> cmp)
	{
		System.Array.Sort(array, cmp);
		// Trace with sorted keys 1,1,2,3,3,3: at i=2 indices 0..1 are shuffled and idxFrom becomes
		// 2; the single 2 is skipped; the three 3s are shuffled after the loop.
		int idxFrom = 0;
		int len = array.Length;
		for (int i = 1; i < len; i++)
		{
			if (cmp(array[idxFrom], array[i]) != 0)
			{
				if (i - idxFrom > 1)
					array.Shuffle(idxFrom, i - 1);
				idxFrom = i;
			}
		}
		// A block is only closed when a different element appears, so the last block is handled
		// here.
		if (len - idxFrom > 1)
			array.Shuffle(idxFrom, len - 1);
	}

	/// <summary>
	/// 排序，然后将排序相同的随机乱序.
	/// </summary>
	public static void SortAndRandomizeEqual<T>(this List<T> list, System.Comparison<T> cmp)
	{
		list.Sort(cmp);
		int idxFrom = 0;
		int len = list.Count;
		for (int i = 1; i < len; i++)
		{
			if (cmp(list[idxFrom], list[i]) != 0)
			{
				if (i - idxFrom > 1)
					list.Shuffle(idxFrom, i - 1);
				idxFrom = i;
			}
		}
		if (len - idxFrom > 1)
			list.Shuffle(idxFrom, len - 1);
	}

	/// <summary>
	/// 交换两个元素的位置.
	/// </summary>
	public static void Swap(this IList list, int idxA, int idxB)
	{
		// Uses object so the swap works on any non-generic IList.
		object temp = list[idxA];
		list[idxA] = list[idxB];
		list[idxB] = temp;
	}

	#endregion
}

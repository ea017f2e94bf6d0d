/*
 * Random-pick and lookup helpers for arrays, lists and transforms. RandomArray builds on
 * RandomItem and Contains to draw several items, with or without repeats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public static class ArrayExtensions {
	public static T RandomItem<T>(this T[] array) {
		return array[Random.Range(0, array.Length)];
	}

	public static T RandomItem<T>(this List<T> list) {
		// An empty list gives default(T), so callers can check for null.
		return list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];
	}

	/// <summary>
	/// When count is smaller than the array's length, items are redrawn until unused, giving
	/// distinct picks. Otherwise repeats are allowed, since there are not enough distinct items, so
	/// count 5 from 3 items may repeat.
	/// </summary>
	public static T[] RandomArray<T>(this T[] array, int count) {
		T[] randomArray = new T[count];
		for (int i = 0; i < count; i++) {
			if (count < array.Length) {
				T item = array.RandomItem();
				while (randomArray.Contains(item)) {
					item = array.RandomItem();
				}
				randomArray[i] = item;
			} else {
				randomArray[i] = array.RandomItem();
			}
		}
		return randomArray;
	}

	/// <summary>
	/// Same as above, except canRepeat true skips the redraw loop even when enough distinct items
	/// exist.
	/// </summary>
	public static T[] RandomArray<T>(this T[] array, int count, bool canRepeat) {
		T[] randomArray = new T[count];
		for (int i = 0; i < count; i++) {
			if (count < array.Length) {
				T item = array.RandomItem();
				if (!canRepeat) {
					while (randomArray.Contains(item)) {
						item = array.RandomItem();
					}
				}
				randomArray[i] = item;
			} else {
				randomArray[i] = array.RandomItem();
			}
		}
		return randomArray;
	}

	public static bool Contains<T>(this T[] array, T obj) {
		for (int i = 0; i < array.Length; i++) {
			// Null slots are skipped, so unfilled reference slots in a partly built result never
			// count as a match.
			if (array[i] != null && array[i].Equals(obj)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only direct children are returned, in sibling index order.
	/// </summary>
	public static Transform[] Childs(this Transform transform) {
		Transform[] array = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			array[i] = transform.GetChild(i);
		}
		return array;
	}
}

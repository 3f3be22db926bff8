/*
 * Adds list helpers that swap an item into a slot, sort by a selected key and add only items that
 * are missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace System.Collections.Generic
{
  public static class ListExtensions
  {
    public static void Swap <T>(this List<T> list, T item, int newIndex)
    {
      var oldIndex = list.IndexOf(item);
      if (oldIndex >= 0 && newIndex != oldIndex)
      {
        // Example: for [a, b, c], moving c to 0 gives [c, b, a]. An item that is not in the list
        // leaves it unchanged.
        var other = list[newIndex];
        list [newIndex] = item;
        list [oldIndex] = other;
      }
    }

    public static void SortOn<T, R>(this List<T> list, Func<T, R> selector)
      where R : IComparable
    {
      list.Sort(delegate(T left, T right) {
        return selector(left).CompareTo(selector(right));
      });
    }

    public static bool TryAdd<T>(this List<T> list, T item)
    {
      bool canAdd = !list.Contains(item);
      if (canAdd)
      {
        list.Add(item);
      }
      return canAdd;
    }
  }
}

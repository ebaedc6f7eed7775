/*
 * Produces a shuffled copy of a list or array and leaves the input untouched: each pass moves a
 * randomly chosen element from a working copy into the result.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListHelper  {

    public static List<T> SuffleList<T>(List<T> list)
    {
        List<T> originalList = new List<T>(list);
        List<T> result = new List<T>();

        int random = -1;
        while(originalList.Count > 0)
        {
            // The int overload excludes the maximum, so the index always fits the shrinking copy.
            random = Random.Range(0, originalList.Count);
            result.Add(originalList[random]);
            originalList.RemoveAt(random);
        }

        return result;
    }

    public static List<T> SuffleList<T>(T[] list)
    {
        List<T> originalList = new List<T>(list);
        List<T> result = new List<T>();

        int random = -1;
        while (originalList.Count > 0)
        {
            random = Random.Range(0, originalList.Count);
            result.Add(originalList[random]);
            originalList.RemoveAt(random);
        }

        return result;
    }
}

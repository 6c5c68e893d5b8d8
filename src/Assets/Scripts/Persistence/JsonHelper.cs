using System;
using UnityEngine;

/// <summary>
/// Reads and writes JSON arrays with JsonUtility, which only handles objects: the array is wrapped as {"Items":[...]}
/// </summary>
public static class JsonHelper
{
    /// <summary>
    /// Returns the array held in the "Items" of the JSON object
    /// </summary>
    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    /// <summary>
    /// Returns the JSON object holding the array in its "Items"
    /// </summary>
    public static string ToJson<T>(T[] array, bool prettyPrint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper, prettyPrint);
    }

    [Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}

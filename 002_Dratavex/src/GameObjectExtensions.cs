using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Adds count new components of type T to the object and returns them in the order added.
    /// </summary>
    public static T[] AddComponents<T>(this GameObject gameObject, int count) where T : Component
    {
        T[] components = new T[count];
        for (int i = 0; i < count; i++)
        {
            components[i] = gameObject.AddComponent<T>();
        }
        return components;
    }
}

/*
 * Lets any GameObject be asked whether it carries a component of type T.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static bool HasComponent<T>(this GameObject obj) where T : Component
    {
        return obj.GetComponent<T>() != null;
    }
}

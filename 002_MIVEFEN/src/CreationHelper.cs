/*
 * Wraps object creation in two ways. One creates an empty GameObject named after a component type
 * and adds that component. The other instantiates a prefab, given directly or loaded from
 * Resources by path, and places it locally under an anchor or at a world position. Typed overloads
 * return the instance's T component, and path overloads delegate to the object overloads.
 */
using UnityEngine;

public static class CreationHelper {
    // Spawns a local script instance
    public static T SpawnScriptInstance<T>(Transform anchor) where T : Component{
        var go = new GameObject(typeof(T).ToString());
        go.transform.parent = anchor;
        return go.AddComponent<T>();
    }

    // Spawns prefab as a child of the anchor
    public static GameObject SpawnLocal(Object prefab, Transform anchor, Vector3 pos = default(Vector3)) {
        var go = Object.Instantiate(prefab) as GameObject;
        if (anchor != null)
            go.transform.parent = anchor;

        // Set after parenting, so the position is relative to the anchor; with no anchor it equals
        // the world position.
        go.transform.localPosition = pos;
        return go;
    }

    public static GameObject SpawnLocal(string prefabPath, Transform anchor, Vector3 pos = default(Vector3))
    {
        return SpawnLocal(Resources.Load(prefabPath), anchor, pos);
    }

    //Spawns prefabscript as a child of the anchor
    public static T SpawnLocal<T>(Object prefab, Transform anchor, Vector3 pos = default(Vector3)) where T : Component
    {
        // GetComponent looks only on the root object, so a prefab whose T sits on a child yields
        // null.
        return SpawnLocal(prefab, anchor, pos).GetComponent<T>();
    }

    public static T SpawnLocal<T>(string prefabPath, Transform anchor, Vector3 pos = default(Vector3)) where T : Component {
        return SpawnLocal(prefabPath, anchor, pos).GetComponent<T>();
    }

    //Spawns prefabscript
    public static T Spawn<T>(string prefabPath, Vector3 pos = default(Vector3)) where T : Component
    {
        return Spawn<T>(Resources.Load(prefabPath), pos);
    }

    public static T Spawn<T>(Object prefab, Vector3 pos = default(Vector3)) where T : Component
    {
        var go = Object.Instantiate(prefab) as GameObject;
        // No parent is set, so pos is a world position.
        go.transform.position = pos;
        return go.GetComponent<T>();
    }
}

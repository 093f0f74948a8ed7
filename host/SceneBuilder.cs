/*
 * Builds a scene in code. Add makes objects and keeps the roots inactive, Prefab makes objects
 * held out of the running scene, and Load then fills serialized fields and activates the roots.
 * Fill visits each game-assembly MonoBehaviour and each of its base classes below MonoBehaviour,
 * keeping the fields Unity would serialize. FillField gives each such field that is still null a
 * default, and leaves set fields alone. Prefabs are filled only from their own components and
 * scene roots from all components under every root, so a scene field never points into a prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Does what Unity's scene file does: makes objects, prefabs and the values of their serialized fields.
public class SceneBuilder
{
    private static readonly Assembly gameAssembly = typeof(ViewManager).Assembly;

    /// <summary>
    /// Roots in creation order, the only objects Load activates.
    /// </summary>
    private readonly List<GameObject> roots = new List<GameObject>();

    private readonly List<GameObject> prefabs = new List<GameObject>();

    // A new object, inactive until Load, so that no Awake runs before its fields are set.
    public GameObject Add(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            this.roots.Add(go);
        }
        else
        {
            // false keeps the child's local position, rotation and scale instead of preserving its
            // world placement.
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    public T Add<T>(string name, Transform parent = null) where T : Component
    {
        return this.Add(name, parent, typeof(T)).GetComponent<T>();
    }

    // A prefab: kept out of the running scene, its own fields filled from its own hierarchy.
    public GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        EngineLoop.MakePrefab(go);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        this.prefabs.Add(go);
        return go;
    }

    // Fills the fields, takes the prefabs out of the scene, then wakes the roots as a scene load does.
    public void Load(params GameObject[] inactiveRoots)
    {
        foreach (GameObject prefab in this.prefabs)
        {
            // Filled against only its own hierarchy, inactive parts included, so a prefab's
            // references stay inside the prefab.
            Fill(prefab, prefab.GetComponentsInChildren<MonoBehaviour>(true));
        }
        // Collected once before filling, so components that FillField adds to new children are not
        // candidates for other fields.
        MonoBehaviour[] scene = this.roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToArray();
        foreach (GameObject root in this.roots)
        {
            Fill(root, scene);
        }
        foreach (GameObject root in this.roots)
        {
            // Roots passed in stay inactive, for the caller to activate later.
            if (!inactiveRoots.Contains(root))
            {
                root.SetActive(true);
            }
        }
    }

    private static void Fill(GameObject root, MonoBehaviour[] known)
    {
        foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            // Engine and library components are skipped; only the game's own fields are filled.
            if (behaviour.GetType().Assembly != gameAssembly)
            {
                continue;
            }
            // Walks base classes as well, because DeclaredOnly returns each class's own private
            // fields just once.
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Public or [SerializeField] fields, minus [NonSerialized] and readonly ones,
                    // which is the set Unity's serializer would fill.
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized && !field.IsInitOnly)
                    {
                        FillField(behaviour, field, known);
                    }
                }
            }
        }
    }

    private static void FillField(MonoBehaviour owner, FieldInfo field, MonoBehaviour[] known)
    {
        object value = field.GetValue(owner);
        // The cast uses Unity's == overload, which treats a destroyed object as null; boxed value
        // types are never null, so structs always return here.
        if (value is UnityEngine.Object ? (UnityEngine.Object)value != null : value != null)
        {
            return;
        }
        Type type = field.FieldType;
        if (type == typeof(string))
        {
            field.SetValue(owner, "");
        }
        else if (type.IsArray)
        {
            field.SetValue(owner, Array.CreateInstance(type.GetElementType(), 0));
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            field.SetValue(owner, Activator.CreateInstance(type));
        }
        else if (type.Assembly == gameAssembly && typeof(Component).IsAssignableFrom(type) && type != typeof(AnaliticsEventTrigger))
        {
            field.SetValue(owner, known.FirstOrDefault(type.IsInstanceOfType));
        }
        else if (type == typeof(GameObject) || type == typeof(Transform)
            || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
        {
            GameObject child = new GameObject(field.Name);
            child.transform.SetParent(owner.transform, false);
            field.SetValue(owner, type == typeof(GameObject) ? child : type == typeof(Transform) ? child.transform : (object)child.AddComponent(type));
            if (type == typeof(AnaliticsEventTrigger))
            {
                // The trigger's event name becomes the field name, so its TriggerEvent logs
                // something.
                child.GetComponent<AnaliticsEventTrigger>().eventName = field.Name;
            }
        }
        else if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
            && !typeof(IEnumerable).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
        {
            field.SetValue(owner, Activator.CreateInstance(type));
        }
    }
}

// Stand-in for the Unity engine (not the engine itself): objects, game objects and components,
// with only the members that the lobby screen and its classes call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // As in the engine, a destroyed object compares equal to null and converts to false.
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Clones the whole hierarchy with its components, points references inside it at the
        /// copies, gives each event a fresh listener list and runs Awake on the copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects and Components can be cloned here: any other Object makes the cast
            // give null and throw, whereas Unity clones other Objects too.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (Component component in map.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                               BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(component);
                        if (value is Object old && map.TryGetValue(old, out Object mapped))
                        {
                            field.SetValue(component, mapped);
                        }
                        else if (value is Object[] array)
                        {
                            Object[] copies = (Object[])array.Clone();
                            for (int i = 0; i < copies.Length; i++)
                            {
                                if (copies[i] is Object element && map.TryGetValue(element, out Object copied))
                                {
                                    copies[i] = copied;
                                }
                            }
                            field.SetValue(component, copies);
                        }
                        else if (value is UnityEventBase)
                        {
                            field.SetValue(component, Activator.CreateInstance(value.GetType()));
                        }
                    }
                }
            }
            foreach (Component component in map.Values.OfType<Component>())
            {
                EngineLoop.Call(component, "Awake");
            }
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.components.Clear();
            map[source] = copy;
            foreach (Component component in source.components)
            {
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // whereas Unity's Instantiate copies serialized fields and leaves the rest at
                // their initial values.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                    behaviour.coroutines = new Dictionary<IEnumerator, KeyValuePair<int, float>>();
                }
                copy.components.Add(clone);
                map[component] = clone;
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            foreach (Transform child in source.transform)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            EngineLoop.destroys.Add(new KeyValuePair<Object, float>(obj, EngineLoop.time + t));
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.roots.Add(this);
            // Each new GameObject here gets a RectTransform as its first component, whereas in
            // Unity a GameObject made this way gets a plain Transform.
            AddComponent<RectTransform>();
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes: Unity would also call OnEnable or OnDisable on the object's
            // behaviours, which this stub does not.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // Awake runs even when the GameObject is inactive, whereas Unity holds Awake back
            // until an inactive object is first activated.
            EngineLoop.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>The object itself first, then its children depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Inactive children are searched too, whereas Unity's GetComponentsInChildren and
        /// GetComponentInChildren skip inactive objects unless includeInactive is passed.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>()
                .Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>()))
                .ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        // Each routine with the frame it last ran in and the time it may run again.
        internal Dictionary<IEnumerator, KeyValuePair<int, float>> coroutines =
            new Dictionary<IEnumerator, KeyValuePair<int, float>>();

        /// <summary>Runs the routine to its first yield now, then a step each later frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Step(routine);
            return new Coroutine();
        }

        /// <summary>
        /// RunFrame skips the routines of an inactive object and resumes them once it is active
        /// again, whereas Unity stops a behaviour's coroutines when its GameObject is deactivated.
        /// </summary>
        internal void StepCoroutines()
        {
            foreach (KeyValuePair<IEnumerator, KeyValuePair<int, float>> routine in coroutines.ToList())
            {
                if (routine.Value.Key < EngineLoop.frame && routine.Value.Value <= EngineLoop.time)
                {
                    Step(routine.Key);
                }
            }
        }

        /// <summary>A routine that yields WaitForSeconds resumes once that time has passed.</summary>
        private void Step(IEnumerator routine)
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                more = false;
            }
            if (more)
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                coroutines[routine] = new KeyValuePair<int, float>(EngineLoop.frame,
                    wait == null ? 0f : EngineLoop.time + wait.seconds);
            }
            else
            {
                coroutines.Remove(routine);
            }
        }
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// worldPositionStays is ignored and position is left untouched, whereas Unity with true
        /// adjusts the local values to keep the world ones.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parentTransform == null)
            {
                EngineLoop.roots.Remove(gameObject);
            }
            else
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent == null)
            {
                EngineLoop.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Walks a copy, so children may be destroyed or moved inside the loop.</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}

/*
 * Stand-in for the engine's scene graph: objects, game objects with their components, transforms
 * (local and world), behaviours with the engine's lifecycle, coroutines and Invoke by name, and
 * Instantiate of a whole hierarchy with its inner references pointed at the clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Only a null reference is false in this stub, while Unity's conversion also gives false
        /// for a destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) { return (object)o != null; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a game object or a component can be cloned here; any other object, such as a
            // material, makes this cast throw, while Unity clones it.
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            Engine.suspended++;
            GameObject clone = source.CloneHierarchy(null, map);
            Engine.suspended--;
            clone.name = source.name + "(Clone)";
            foreach (object copy in map.Values)
            {
                if (copy is Component) ((Component)copy).RemapReferences(map);
            }
            Engine.OnInstantiated(clone);
            return (T)map[original];
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (wasActive != activeInHierarchy) Engine.OnActiveChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            if (c is RectTransform)
            {
                // A rect transform takes the place of the plain one, keeping its place in the tree.
                Transform old = transform;
                RectTransform rect = (RectTransform)(object)c;
                old.CopyTo(rect);
                rect.parentTransform = old.parentTransform;
                if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
                rect.children.AddRange(old.children);
                foreach (Transform child in old.children) child.parentTransform = rect;
                components[0] = rect;
                return c;
            }
            FillSerializedDefaults(c);
            components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        // As the engine's serializer does, a serialized string, array or list that is not set holds
        // an empty one.
        static void FillSerializedDefaults(Component c)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || !JsonUtility.EngineContractResolver.IsSerialized(f)) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(c, "");
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (typeof(IList).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        internal GameObject CloneHierarchy(Transform parent, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(name, transform is RectTransform);
            clone.active = active;
            map[this] = clone;
            transform.CopyTo(clone.transform);
            map[transform] = clone.transform;
            if (parent != null) clone.transform.SetParent(parent, false);
            for (int i = 1; i < components.Count; i++)
            {
                Component copy = components[i].CloneFor(clone);
                clone.components.Add(copy);
                Engine.OnComponentAdded(copy);
                map[components[i]] = copy;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneHierarchy(clone.transform, map);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;
        internal bool enabledCalled;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        // A field by field copy; per-instance state is dropped in OnCloned.
        internal Component CloneFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = false;
            copy.started = false;
            copy.enabledCalled = false;
            copy.OnCloned();
            return copy;
        }

        internal virtual void OnCloned() { }

        // Points the copied fields that refer into the cloned hierarchy at the clones.
        internal void RemapReferences(Dictionary<object, object> map)
        {
            for (Type t = GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(this);
                    if (value == null || value is string) continue;
                    object mapped;
                    if (map.TryGetValue(value, out mapped))
                    {
                        f.SetValue(this, mapped);
                    }
                    else if (value is IList && (value is Array || value.GetType().IsGenericType))
                    {
                        f.SetValue(this, RemapList((IList)value, map));
                    }
                }
            }
        }

        static IList RemapList(IList list, Dictionary<object, object> map)
        {
            IList copy = list is Array ? (IList)((Array)list).Clone() : (IList)Activator.CreateInstance(list.GetType(), list);
            for (int i = 0; i < copy.Count; i++)
            {
                object mapped;
                if (copy[i] != null && map.TryGetValue(copy[i], out mapped)) copy[i] = mapped;
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so setting it runs no code at that moment, unlike Unity's property,
        /// which calls OnEnable or OnDisable at once.
        /// </summary>
        public bool enabled = true;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool atEndOfFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal Dictionary<string, float> invokes = new Dictionary<string, float>();

        internal override void OnCloned()
        {
            coroutines = new List<Coroutine>();
            invokes = new Dictionary<string, float>();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = this, routine = routine };
            coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.routine == routine) c.done = true;
            }
            coroutines.RemoveAll(c => c.done);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            // Keyed by method name, so a second Invoke of the same method before the first fires
            // replaces it, while Unity would run both.
            invokes[methodName] = Time.time + time;
        }

        public void CancelInvoke(string methodName)
        {
            invokes.Remove(methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal virtual void CopyTo(Transform t)
        {
            t.localPosition = localPosition;
            t.localRotation = localRotation;
            t.localScale = localScale;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.GetEnumerator(); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (wasActive != gameObject.activeInHierarchy) Engine.OnActiveChanged(gameObject, gameObject.activeInHierarchy);
        }

        // A name or a slash separated path of child names.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part) { found = c; break; }
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        // Turns about an axis given in local space.
        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        // Turns about a world axis through a world point.
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            RectTransform r = (RectTransform)t;
            r.anchorMin = anchorMin;
            r.anchorMax = anchorMax;
            r.sizeDelta = sizeDelta;
            r.offsetMin = offsetMin;
            r.offsetMax = offsetMax;
        }

        // The anchored position is kept as the local x and y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}

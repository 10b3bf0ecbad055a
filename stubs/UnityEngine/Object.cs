// Stand-in for the Unity engine (UnityEngine): game objects, components and their life cycle, which the
// host runs one frame at a time (Host.Frame). Written from what the game calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // The newest one that is active
        public static T FindObjectOfType<T>() where T : Object
        {
            for (int i = GameObject.all.Count - 1; i >= 0; i--)
            {
                var found = GameObject.all[i].activeInHierarchy ? GameObject.all[i].GetComponent<T>() : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        public static void Destroy(Object obj)
        {
            // Unity delays destruction to the frame's end and accepts game objects; here a
            // component goes at once, with no OnDestroy, and a GameObject fails this cast.
            var component = (Component)obj;
            component.gameObject.components.Remove(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        // The newest root of that name, active or not: the host builds each popup's root as its scene
        // would
        public static GameObject Find(string name)
        {
            // Unity's Find skips inactive objects and can return children.
            return all.FindLast(go => go.name == name && go.transform.parent == null);
        }

        /// <summary>
        /// Unity runs Awake and OnEnable only for this object's behaviours, and OnDisable on
        /// deactivation; here activating awakens any live behaviour anywhere that has not yet
        /// woken, and no OnEnable or OnDisable is ever called.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value)
                foreach (var behaviour in MonoBehaviour.Live())
                    behaviour.Awaken();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.type) == null)
                    AddComponent(require.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour)
                ((MonoBehaviour)component).Awaken();
            return component;
        }

        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>
        /// Unity's SendMessage logs an error when no component has the method; here a missing
        /// method is passed over silently.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToArray())
                (component as MonoBehaviour)?.Call(methodName, value);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get; set; }

        /// <summary>
        /// Unlike Unity, a parent's scale is ignored and there is no rotation, so world position is
        /// only the sum of local positions up the chain.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component
    {
        class Routine { public MonoBehaviour owner; public IEnumerator routine; public float until; public int frame; }
        class Timer { public MonoBehaviour owner; public string method; public float time; public float rate; }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Timer> timers = new List<Timer>();
        bool awake, started;

        // The behaviours whose game objects are active, Awake or not
        internal static List<MonoBehaviour> Live()
        {
            var live = new List<MonoBehaviour>();
            foreach (var go in GameObject.all.ToArray())
                if (go.activeInHierarchy)
                    foreach (var component in go.components)
                        if (component is MonoBehaviour)
                            live.Add((MonoBehaviour)component);
            return live;
        }

        internal void Awaken()
        {
            if (awake)
                return;
            awake = true;
            Call("Awake");
        }

        // Calls a method of this behaviour by name, private ones too; a method with no parameter is
        // called without the value
        internal object Call(string method, object value = null)
        {
            foreach (var info in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                int count = info.GetParameters().Length;
                if (info.Name == method && count < 2)
                    return info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, count == 0 ? null : new[] { value }, null);
            }
            return null;
        }

        internal static void RunFrame()
        {
            foreach (var behaviour in Live())
            {
                if (behaviour.started || !behaviour.Alive())
                    continue;
                behaviour.started = true;
                var routine = behaviour.Call("Start") as IEnumerator;
                if (routine != null)
                    behaviour.StartCoroutine(routine);
            }
            // Unity runs FixedUpdate on a fixed timestep, zero or several times a frame; here it
            // runs once per frame, just before Update.
            foreach (var method in new[] { "FixedUpdate", "Update" })
                foreach (var behaviour in Live())
                    if (behaviour.Alive())
                        behaviour.Call(method);

            foreach (var routine in routines.ToArray())
            {
                if (!routine.owner.gameObject.activeInHierarchy)
                    routines.Remove(routine);
                else if (routines.Contains(routine) && routine.frame < Time.frameCount && routine.until <= Time.time)
                    Step(routine);
            }
            foreach (var timer in timers.ToArray())
            {
                if (!timers.Contains(timer) || timer.time > Time.time || !timer.owner.gameObject.activeInHierarchy)
                    continue;
                timer.time += timer.rate;
                timer.owner.Call(timer.method);
            }
        }

        bool Alive() { return gameObject.components.Contains(this); }

        static void Step(Routine routine)
        {
            routine.frame = Time.frameCount;
            if (!routine.routine.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            var wait = routine.routine.Current as WaitForSeconds;
            routine.until = Time.time + (wait == null ? 0 : wait.seconds);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            var entry = new Routine { owner = this, routine = routine };
            routines.Add(entry);
            Step(entry);
        }

        public void StopAllCoroutines() { routines.RemoveAll(routine => routine.owner == this); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            timers.Add(new Timer { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) { timers.RemoveAll(timer => timer.owner == this && timer.method == methodName); }
    }

    // What the host does for the engine: runs frames, pauses and quits the application
    public static class Host
    {
        // Runs one frame of the given length: Start, FixedUpdate, Update, then the coroutines and
        // invokes that are due (tweens run as behaviours)
        public static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.deltaTime = seconds;
            Time.time += seconds;
            MonoBehaviour.RunFrame();
            Input.EndFrame();
        }

        public static void Pause(bool pause)
        {
            foreach (var behaviour in MonoBehaviour.Live())
                behaviour.Call("OnApplicationPause", pause);
        }

        public static void Quit()
        {
            foreach (var behaviour in MonoBehaviour.Live())
                behaviour.Call("OnApplicationQuit");
        }
    }
}

// Stand-in for the Unity engine (UnityEngine), not the engine: its object model and the player loop that calls the
// scripts. The host (example/ or a test) builds the objects, activates them and drives frames with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.components.Add(component);
            if (activeSelf)
                Enable(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Activation sends Awake (the first time only) and OnEnable; deactivation sends OnDisable and stops the
        // behaviours' coroutines.
        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            activeSelf = value;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (value)
                {
                    Enable(behaviour);
                    continue;
                }
                behaviour.Send("OnDisable");
                Engine.coroutines.RemoveAll(coroutine => coroutine.owner == behaviour);
            }
        }

        static void Enable(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null)
                return;
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                behaviour.Send("Awake");
            }
            behaviour.Send("OnEnable");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        // Moves the component's own clock on by a frame; the loop calls it on active objects.
        internal virtual void Advance(float deltaTime)
        {
        }
    }

    public class MonoBehaviour : Component
    {
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal bool awake;

        // Runs the named IEnumerator method at once up to its first yield; the loop resumes it later.
        public void StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)GetType().GetMethod(methodName, Methods).Invoke(this, null);
            var coroutine = new Coroutine { owner = this, name = methodName, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.coroutines.RemoveAll(coroutine => coroutine.owner == this && coroutine.name == methodName);
        }

        // Calls a message such as Awake or Update, private too, when the script has it.
        internal void Send(string message, params object[] args)
        {
            var method = GetType().GetMethod(message, Methods);
            if (method != null)
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal int frame;
        internal float resumeTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The host's side of the player loop: a frame calls Update on the active behaviours, resumes the coroutines that
    // wait for it, then advances the animators and audio sources.
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void Frame(float deltaTime, params KeyCode[] keysDown)
        {
            Time.frameCount++;
            Time.time += deltaTime;
            Input.keysDown = keysDown;
            Broadcast("Update");
            // Coroutines that others start or stop meanwhile are left to their own frame.
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutines.Contains(coroutine) && coroutine.frame < Time.frameCount && Time.time >= coroutine.resumeTime)
                    Step(coroutine);
            }
            foreach (var component in components.ToArray())
            {
                if (component.gameObject.activeSelf)
                    component.Advance(deltaTime);
            }
        }

        // What Unity sends when the application goes to the background (true) and comes back (false).
        public static void ApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.gameObject.activeSelf)
                    behaviour.Send(message, args);
            }
        }

        // Drops every object, as loading an empty scene does.
        public static void NewScene()
        {
            components.Clear();
            coroutines.Clear();
        }

        internal static void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            var wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.frame = Time.frameCount;
            coroutine.resumeTime = Time.time + (wait == null ? 0f : wait.seconds);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }

        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];

        // True only in the frame in which the host pressed the key.
        public static bool GetKeyDown(KeyCode key)
        {
            return Array.IndexOf(keysDown, key) >= 0;
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        // The lower bound is checked first, so it wins when it exceeds the upper one.
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                return min;
            return value > max ? max : value;
        }
    }
}

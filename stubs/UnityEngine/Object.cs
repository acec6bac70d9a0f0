// Stand-in for the Unity engine, which cannot run here: only what this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		internal virtual bool IsDestroyed() => destroyed;

		public static implicit operator bool(Object target) => !ReferenceEquals(target, null) && !target.IsDestroyed();

		/// <summary>A deep copy of the object's hierarchy; references inside it point at the copies.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, copies);
			foreach (Component component in copies.Values.OfType<Component>())
			{
				Repoint(component, copies);
			}
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			Engine.Wake(copy);
			return (T)copies[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelf = source.activeSelf;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components.Where(c => !(c is Transform)))
			{
				Component copied = CopyComponent(component);
				copied.gameObject = copy;
				copy.components.Add(copied);
				copies[component] = copied;
			}
			foreach (Transform child in source.transform)
			{
				CopyTree(child.gameObject, copies).transform.Attach(copy.transform);
			}
			return copy;
		}

		// A script gets a new instance with its public fields copied, as Unity serializes them;
		// an engine component is copied whole.
		static Component CopyComponent(Component component)
		{
			if (!(component is MonoBehaviour))
			{
				return (Component)component.MemberwiseClone();
			}
			MonoBehaviour copy = (MonoBehaviour)Activator.CreateInstance(component.GetType());
			// Only public fields are carried to the new script here; Unity also copies private
			// fields marked SerializeField, which in this stub keep the values a new instance
			// starts with.
			foreach (FieldInfo field in Fields(component.GetType()).Where(f => f.IsPublic))
			{
				object value = field.GetValue(component);
				field.SetValue(copy, value is IList list ? CopyList(list) : value);
			}
			return copy;
		}

		static IList CopyList(IList list)
		{
			IList copy = (IList)Activator.CreateInstance(list.GetType());
			foreach (object item in list)
			{
				copy.Add(item);
			}
			return copy;
		}

		static void Repoint(Component component, Dictionary<Object, Object> copies)
		{
			foreach (FieldInfo field in Fields(component.GetType()))
			{
				object value = field.GetValue(component);
				if (value is Object target && copies.TryGetValue(target, out Object copy))
				{
					field.SetValue(component, copy);
				}
				else if (value is IList list && list.GetType().IsGenericType && typeof(Object).IsAssignableFrom(list.GetType().GetGenericArguments()[0]))
				{
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] is Object item && copies.TryGetValue(item, out Object itemCopy))
						{
							list[i] = itemCopy;
						}
					}
				}
			}
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (; type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return field;
				}
			}
		}

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object target) => Engine.toDestroy.Add((GameObject)target);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject root = target as GameObject ?? ((Component)target).gameObject;
			root.kept = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool selfActive = true;

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform => (Transform)components[0];

		public GameObject gameObject => this;

		public bool activeSelf { get => selfActive; internal set => selfActive = value; }

		public bool activeInHierarchy => selfActive && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			selfActive = value;
			Engine.Wake(this);
		}

		/// <summary>
		/// Compares the whole name only; Unity's Find also accepts a path such as Parent/Child,
		/// which matches nothing here.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Wake(this);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		internal override bool IsDestroyed() => destroyed || gameObject.destroyed;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>This object's components and those of every object below it, depth first.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			// Components on inactive objects are included here, while Unity's
			// GetComponentsInChildren and GetComponentInChildren without includeInactive skip
			// them.
			List<T> found = new List<T>(gameObject.components.OfType<T>());
			foreach (Transform child in transform)
			{
				found.AddRange(child.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}
}

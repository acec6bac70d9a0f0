using UnityEngine;
using CRPC;
using MISANOR.OneClickCarCreator;

/// <summary>
/// A world position and rotation saved from a transform, to put it back later.
/// </summary>
public class StoreTransform
{
	public Transform transform;
	public Vector3 position;
	public Quaternion rotation;
}

public static class BasicFunctions
{
	/// <summary>
	/// The root object of that name, made if it is missing.
	/// </summary>
	public static GameObject CreateContainerIfNotExists(string name)
	{
		GameObject container = GameObject.Find(name);
		if (!container)
		{
			container = new GameObject(name);
		}
		return container;
	}

	/// <summary>
	/// Depth-first search below t; null if no child has that name.
	/// </summary>
	public static Transform GetTransformInChildsByName(Transform t, string name)
	{
		foreach (Transform child in t)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = GetTransformInChildsByName(child, name);
			if (found)
			{
				return found;
			}
		}
		return null;
	}

	public static void ActivateChildsRigidBody(Transform t)
	{
		SetChildsRigidBodyKinematic(t, false);
	}

	public static void DesactivateChildsRigidBody(Transform t)
	{
		SetChildsRigidBodyKinematic(t, true);
	}

	static void SetChildsRigidBodyKinematic(Transform t, bool isKinematic)
	{
		foreach (Rigidbody rb in t.GetComponentsInChildren<Rigidbody>())
		{
			rb.isKinematic = isKinematic;
		}
	}

	/// <summary>
	/// Fibonacci(0) = 0, Fibonacci(1) = 1.
	/// </summary>
	public static int Fibonacci(int n)
	{
		int previous = 0;
		int actual = 1;
		for (int i = 0; i < n; i++)
		{
			int next = previous + actual;
			previous = actual;
			actual = next;
		}
		return previous;
	}

	public static CarController GetParentCarController(this Transform t)
	{
		return GetParentComponent<CarController>(t);
	}

	public static NewCityCrowd GetParentNewCityCrowd(Transform t)
	{
		return GetParentComponent<NewCityCrowd>(t);
	}

	/// <summary>
	/// The component on t or on its nearest parent that has one; null if none has.
	/// </summary>
	static T GetParentComponent<T>(Transform t) where T : Component
	{
		for (; t; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component)
			{
				return component;
			}
		}
		return null;
	}

	public static StoreTransform SaveWorld(this Transform t)
	{
		StoreTransform stored = new StoreTransform();
		stored.transform = t;
		stored.position = t.position;
		stored.rotation = t.rotation;
		return stored;
	}

	public static void LoadWorld(this Transform t, StoreTransform stored)
	{
		t.position = stored.position;
		t.rotation = stored.rotation;
	}
}

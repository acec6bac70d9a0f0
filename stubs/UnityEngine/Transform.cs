// Stand-in for the Unity engine, which cannot run here: only what this project calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get => parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition;
			set => localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value;
		}

		public Quaternion rotation
		{
			get => parentTransform ? parentTransform.rotation * localRotation : localRotation;
			set => localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value;
		}

		internal Vector3 lossyScale => parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale;

		public Vector3 up => rotation * Vector3.up;

		public Vector3 forward => rotation * Vector3.forward;

		/// <summary>Setting it keeps the world position and rotation.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Attach(value);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		internal void Attach(Transform newParent)
		{
			if (parentTransform)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent)
			{
				newParent.children.Add(this);
			}
		}

		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform ? parentTransform.TransformPoint(inParent) : inParent;
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = parentTransform ? parentTransform.InverseTransformPoint(point) : point;
			Vector3 local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public void LookAt(Transform target) => LookAt(target, Vector3.up);

		public void LookAt(Transform target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target.position - position, worldUp);

		/// <summary>
		/// Enumerates a snapshot of the children, so reparenting during a loop leaves the loop
		/// unchanged; Unity walks the live children by index and can skip some then.
		/// </summary>
		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
	}
}

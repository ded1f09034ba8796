// Stand-in for the engine: the transform hierarchy. Not the engine's own code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		// Set whenever this transform is moved; the physics step clears it.
		internal bool m_Moved;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; m_Moved = true; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; m_Moved = true; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; m_Moved = true; } }

		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}

		public Transform parent
		{
			get { return m_Parent; }
			// This stub keeps world position and rotation but leaves localScale as it is, so world
			// scale can change; Unity's parent setter keeps world scale too.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (m_Parent != null) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null) value.m_Children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return m_Parent != null ? m_Parent.root : this; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }

		/// <summary>
		/// This stub matches direct children by exact name only; Unity's Transform.Find also reads
		/// a name containing '/' as a path down the hierarchy.
		/// </summary>
		public Transform Find(string name)
		{
			foreach (Transform child in m_Children)
				if (child.name == name) return child;
			return null;
		}

		public IEnumerator GetEnumerator() { return new List<Transform>(m_Children).GetEnumerator(); }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return m_Parent != null ? m_Parent.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = m_Parent != null ? m_Parent.InverseTransformPoint(point) : point;
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
			return new Vector3(v.x / m_LocalScale.x, v.y / m_LocalScale.y, v.z / m_LocalScale.z);
		}

		// Turns the transform about an axis through its own position; the angle is in radians.
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AxisAngle(axis, angle) * rotation;
		}

		internal bool MovedSinceStep()
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t.m_Moved) return true;
			return false;
		}
	}
}

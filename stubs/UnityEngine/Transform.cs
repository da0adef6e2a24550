// Stand-in for the engine's (Unity's) Transform and RectTransform. The screen, the world and the
// canvas share one pixel space with y up; no rotation or scale enters positions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[System.NonSerialized] internal Transform parentTransform;
		[System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }
		public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } set { localEulerAngles = value.eulerAngles; } }
		public void Rotate(float x, float y, float z) { localEulerAngles = localEulerAngles + new Vector3(x, y, z); }
		public void Rotate(Vector3 angles) { localEulerAngles = localEulerAngles + angles; }
		public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			bool wasActive = gameObject.activeInHierarchy;
			bool wasInScene = gameObject.InScene;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (worldPositionStays) position = world;
			EngineDriver.Reparented(gameObject, wasActive, wasInScene);
		}
		public void DetachChildren() { foreach (Transform child in children.ToArray()) child.SetParent(null, true); }
		public Transform Find(string childName)
		{
			// Checks direct children by name only, unlike Unity, where a name containing '/' is
			// followed as a path to deeper children.
			foreach (Transform child in children) if (child.name == childName) return child;
			return null;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>Bottom-left, top-left, top-right, bottom-right, as the engine orders them.</summary>
		public void GetWorldCorners(Vector3[] corners)
		{
			// Takes position as the bottom-left corner and ignores pivot, anchors, rotation and
			// scale, unlike Unity.
			Vector3 p = position;
			corners[0] = p;
			corners[1] = p + new Vector3(0, sizeDelta.y, 0);
			corners[2] = p + new Vector3(sizeDelta.x, sizeDelta.y, 0);
			corners[3] = p + new Vector3(sizeDelta.x, 0, 0);
		}
	}
}

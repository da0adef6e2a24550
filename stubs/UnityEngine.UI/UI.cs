// Stand-in for the engine's UI package (UnityEngine.UI, UnityEngine.Events): graphics that hold
// their colour, sprite and text, buttons with click listeners, and a real vertex list for mesh
// effects. Nothing is drawn; the host prints the texts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }

		internal UnityEvent Copy()
		{
			UnityEvent copy = (UnityEvent)MemberwiseClone();
			copy.listeners = new List<UnityAction>(listeners);
			return copy;
		}

		/// <summary>A method-group listener on a copied object is pointed at its copy.</summary>
		internal void Rebind(Dictionary<object, object> map)
		{
			for (int i = 0; i < listeners.Count; i++)
			{
				object copy;
				UnityAction a = listeners[i];
				if (a.Target != null && map.TryGetValue(a.Target, out copy))
					listeners[i] = (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), copy, a.Method);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	/// <summary>A real vertex list: quads of four vertices, streamed as two triangles each.</summary>
	public class VertexHelper
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();
		public int currentVertCount { get { return vertices.Count; } }
		public void AddVert(UIVertex v) { vertices.Add(v); }
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = vertices[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { vertices[i] = vertex; }
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			for (int q = 0; q + 3 < vertices.Count; q += 4)
				foreach (int k in new[] { 0, 1, 2, 2, 3, 0 }) stream.Add(vertices[q + k]);
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}
}

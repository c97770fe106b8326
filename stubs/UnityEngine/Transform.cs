// Stand-in for Unity's UnityEngine.Transform and RectTransform: the parent/child tree with
// sibling order and local/world values. World values are simple: position = parent position +
// parent scale * local position (no rotation), scale multiplies, angles add.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }

		public Transform root
		{
			get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public int GetSiblingIndex() { return m_Parent == null ? Engine.RootIndex(gameObject) : m_Parent.children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null) { Engine.SetRootIndex(gameObject, index); return; }
			List<Transform> list = m_Parent.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		/// <summary>worldPositionStays keeps the world position, scale and angles.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) return;
			for (Transform t = parent; t != null; t = t.m_Parent)
			{
				if (t == this) return;
			}
			Vector3 pos = position, scale = lossyScale, angles = eulerAngles;
			if (m_Parent != null) m_Parent.children.Remove(this);
			else Engine.RemoveRoot(gameObject);
			m_Parent = parent;
			if (parent != null) parent.children.Add(this);
			else if (!gameObject.asset) Engine.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				eulerAngles = angles;
			}
			Lifecycle.Refresh(gameObject);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		/// <summary>
		/// Internal here, while Unity's Transform exposes lossyScale as a public read-only
		/// property.
		/// </summary>
		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				if (m_Parent == null) return s;
				Vector3 p = m_Parent.lossyScale;
				return new Vector3(s.x * p.x, s.y * p.y, s.z * p.z);
			}
		}

		public Vector3 position
		{
			get
			{
				Vector3 l = localPosition;
				if (m_Parent == null) return l;
				Vector3 s = m_Parent.lossyScale;
				return m_Parent.position + new Vector3(l.x * s.x, l.y * s.y, l.z * s.z);
			}
			set
			{
				if (m_Parent == null) { localPosition = value; return; }
				Vector3 d = value - m_Parent.position, s = m_Parent.lossyScale;
				localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
			}
		}

		public Vector3 eulerAngles
		{
			get { return m_Parent == null ? localEulerAngles : m_Parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles; }
		}

		/// <summary>The descendant at the path ("a/b"), inactive ones included. Under a placeholder a
		/// missing path is made of blank children.</summary>
		public Transform Find(string name)
		{
			Transform t = FindExisting(name);
			// Unity's Find gives null for a missing path; only this stub builds the path under a
			// placeholder.
			if (t == null && name != null && gameObject.isPlaceholder) t = Placeholder.MakePath(this, name);
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		internal Transform FindExisting(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (c.gameObject.name == part) { next = c; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// Here this is just the local x and y, while Unity measures it from the anchors' reference
		/// point, so the two agree only for some anchor setups.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
	}
}

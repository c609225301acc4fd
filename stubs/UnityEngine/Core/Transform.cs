// Stand-in for Unity's Transform and RectTransform (not Unity): hierarchy, local/world position, rotation and scale kept consistent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp = Vector3.zero, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		protected Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentField == null ? lp : parentField.TransformPoint(lp); }
			set { lp = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentField == null ? lr : parentField.rotation * lr; }
			set { lr = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentField == null ? ls : Vector3.Scale(parentField.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix
		{
			get { var m = Matrix4x4.TRS(lp, lr, ls); return parentField == null ? m : parentField.localToWorldMatrix * m; }
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = lp + lr * Vector3.Scale(ls, p);
			return parentField == null ? p : parentField.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentField != null) p = parentField.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (p - lp), ls);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
			rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
		}

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		// ---- hierarchy ----

		public Transform parent { get { return parentField; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentField)) return;
			for (Transform t = p; t != null; t = t.parentField)
				if (ReferenceEquals(t, this)) { Debug.LogError("Can't set a transform's parent to itself or one of its children."); return; }
			Vector3 wp = position, wsc = lossyScale;
			Quaternion wr = rotation;
			if (parentField != null) parentField.children.Remove(this);
			parentField = null;
			if (p != null) Attach(p);
			if (worldPositionStays) { position = wp; rotation = wr; ls = p == null ? wsc : Div(wsc, p.lossyScale); }
			Engine.RefreshTree(gameObject);
		}

		// Puts this under p keeping local values; the object joins p's scene.
		internal void Attach(Transform p)
		{
			parentField = p;
			p.children.Add(this);
			Engine.SetScene(gameObject, p.gameObject.scene, p.gameObject.isAsset);
		}

		/// <summary>
		/// A root transform always gives 0 in this stub, unlike Unity, where a root has its own
		/// index among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return parentField == null ? 0 : parentField.children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			// For a root transform this stub does nothing, whereas Unity also reorders root
			// objects within their scene.
			if (parentField == null) return;
			var list = parentField.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		internal virtual void CopyTo(Transform t) { t.lp = lp; t.lr = lr; t.ls = ls; }

		// A RectTransform taking this transform's place (AddComponent<RectTransform>()).
		internal RectTransform BecomeRect()
		{
			var rt = new RectTransform { gameObjectField = gameObjectField };
			CopyTo(rt);
			rt.parentField = parentField;
			if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = rt;
			foreach (var c in children) { c.parentField = rt; rt.children.Add(c); }
			var comps = gameObjectField.components;
			comps[comps.IndexOf(this)] = rt;
			destroyed = true;
			return rt;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), sizeDelta = new Vector2(100f, 100f), pivot = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// This stub reads and writes localPosition's x and y whatever the anchors, pivot and size
		/// are, unlike Unity, which measures the pivot from the anchors' reference point, so there
		/// the two values differ in general.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		internal override void CopyTo(Transform t)
		{
			base.CopyTo(t);
			if (t is RectTransform r) { r.anchorMin = anchorMin; r.anchorMax = anchorMax; r.sizeDelta = sizeDelta; r.pivot = pivot; }
		}
	}
}

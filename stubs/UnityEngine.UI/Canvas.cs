// Stand-in for Unity's Canvas, CanvasGroup, RenderMode and RectTransformUtility (not Unity): stored values, no rendering.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0 }

	public sealed class Canvas : Behaviour
	{
		[SerializeField] RenderMode m_RenderMode;
		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
	}

	/// <summary>interactable false makes Selectables below it non-interactable; blocksRaycasts false keeps the pointer (Host.Click) from reaching them.</summary>
	public sealed class CanvasGroup : Component
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] bool m_BlocksRaycasts = true;
		[SerializeField] bool m_IgnoreParentGroups;
		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

		// Walks from go up the parents, honouring ignoreParentGroups, and tells whether every group allows the test.
		internal static bool AllowAll(GameObject go, System.Func<CanvasGroup, bool> test)
		{
			for (var t = go.transform; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (!test(g)) return false;
					if (g.ignoreParentGroups) stop = true;
				}
				if (stop) break;
			}
			return true;
		}
	}

	public sealed class RectTransformUtility
	{
		/// <summary>Screen point to the rectangle's local space; the stand-in treats screen space as world space (overlay canvas).</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
	}
}

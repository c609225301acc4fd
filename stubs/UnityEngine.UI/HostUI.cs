// Stand-in host surface, UI part (not Unity): clicks, drags and typing on UI objects by name, as the EventSystem would send them, and a text listing of the screen.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static partial class Host
	{
		/// <summary>The active object with that name; among several, the last found, preferring one under an enabled Canvas.</summary>
		public static GameObject FindActive(string name)
		{
			GameObject best = null;
			bool bestOnCanvas = false;
			foreach (var t in Object.FindObjectsOfType<Transform>())
			{
				var go = t.gameObject;
				if (go.name != name || !go.activeInHierarchy) continue;
				var canvas = go.GetComponentInParent<Canvas>();
				bool onCanvas = canvas != null && canvas.enabled;
				if (onCanvas || !bestOnCanvas) { best = go; bestOnCanvas = onCanvas; }
			}
			return best;
		}

		// Found, and no CanvasGroup above it blocks raycasts (the pointer could reach it).
		static GameObject Pointable(string name)
		{
			var go = FindActive(name);
			return go != null && CanvasGroup.AllowAll(go, g => g.blocksRaycasts) ? go : null;
		}

		static PointerEventData Press(GameObject go, Vector2 position, int pointerId, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
		{
			var es = EventSystem.current;
			var data = new PointerEventData(es) { position = position, pressPosition = position, pointerId = pointerId, eligibleForClick = true, button = button };
			// Pressing elsewhere than the selection clears it, then a Selectable selects itself on pointer down.
			if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
			data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
			return data;
		}

		static void Release(GameObject go, PointerEventData data)
		{
			ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
			if (data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) && data.eligibleForClick && !data.dragging)
				ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
			if (data.pointerDrag != null && data.dragging) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
		}

		/// <summary>
		/// Pointer down, up and click on the named object (handlers on it or its first handling parent), as the EventSystem sends them,
		/// so a Button runs onClick and a Toggle flips when active and interactable. Returns false when nothing was found, a CanvasGroup
		/// blocks raycasts, the Button/Toggle is not interactable, or no pointer handler exists.
		/// The mouse button is sent as given (with its pointer id); a Button or Toggle takes a left click only, so another returns false there.
		/// </summary>
		public static bool Click(string objectName, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
		{
			var go = Pointable(objectName);
			if (go == null) return false;
			var clickGo = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
			Selectable control = null;
			if (clickGo != null) { control = clickGo.GetComponent<Button>(); if (control == null) control = clickGo.GetComponent<Toggle>(); }
			bool works = control != null && control.IsActive() && control.IsInteractable() && button == PointerEventData.InputButton.Left;
			var data = Press(go, go.transform.position, -1 - (int)button, button);
			Release(go, data);
			return control != null ? works : data.pointerPress != null;
		}

		/// <summary>Pointer down at from, then one drag step per frame (Host.Step(1) before each) to to, then up (click only when it never dragged).</summary>
		public static bool Drag(string objectName, Vector2 from, Vector2 to, int frames)
		{
			var go = Pointable(objectName);
			if (go == null) return false;
			var data = Press(go, from, 0);
			data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
			float threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 5;
			frames = Math.Max(frames, 1);
			for (int i = 1; i <= frames; i++)
			{
				Step(1);
				var pos = Vector2.Lerp(from, to, (float)i / frames);
				data.delta = pos - data.position;
				data.position = pos;
				if (data.pointerDrag == null || !data.IsPointerMoving()) continue;
				if (!data.dragging && (data.pressPosition - pos).sqrMagnitude >= threshold * threshold)
				{
					ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
					data.dragging = true;
				}
				if (!data.dragging) continue;
				if (data.pointerPress != data.pointerDrag)
				{
					ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
					data.eligibleForClick = false;
					data.pointerPress = null;
				}
				ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
			}
			bool handled = data.pointerPress != null || data.pointerDrag != null;
			Release(go, data);
			return handled;
		}

		/// <summary>Selects the named active, interactable InputField, sets its text (onValueChanged) and ends the edit (onEndEdit).</summary>
		public static bool Type(string objectName, string text)
		{
			var go = FindActive(objectName);
			var field = go == null ? null : go.GetComponent<InputField>();
			if (field == null || !field.IsActive() || !field.IsInteractable()) return false;
			field.Select();
			field.text = text;
			field.onEndEdit.Invoke(field.text);
			return true;
		}

		/// <summary>
		/// Per active root with UI below it (creation order): its name, then indented lines in hierarchy order:
		/// <c>[path] text: "..."</c>, <c>[parent path] button Name</c>, <c>toggle Name on|off</c>, <c>input Name: "..."</c>
		/// (controls get " (disabled)" when not interactable). Skips empty texts and objects under a CanvasGroup with alpha 0.
		/// </summary>
		public static List<string> Describe()
		{
			var lines = new List<string>();
			foreach (var t in Object.FindObjectsOfType<Transform>())
			{
				if (t.parent != null) continue;
				var items = new List<string>();
				DescribeUnder(t, t.name, items);
				if (items.Count == 0) continue;
				lines.Add(t.name);
				lines.AddRange(items);
			}
			return lines;
		}

		static void DescribeUnder(Transform t, string path, List<string> lines)
		{
			foreach (var g in t.GetComponents<CanvasGroup>())
				if (g.alpha <= 0f) return;
			int slash = path.LastIndexOf('/');
			string at = "  [" + (slash < 0 ? path : path.Substring(0, slash)) + "] ";
			var text = t.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && t.GetComponentInParent<InputField>() == null)
				lines.Add("  [" + path + "] text: \"" + text.text + "\"");
			foreach (var s in t.GetComponents<Selectable>())
			{
				if (!s.enabled) continue;
				string off = s.IsInteractable() ? "" : " (disabled)";
				if (s is Button) lines.Add(at + "button " + t.name + off);
				else if (s is Toggle) lines.Add(at + "toggle " + t.name + (((Toggle)s).isOn ? " on" : " off") + off);
				else if (s is InputField) lines.Add(at + "input " + t.name + ": \"" + ((InputField)s).text + "\"" + off);
			}
			for (int i = 0; i < t.childCount; i++)
			{
				var child = t.GetChild(i);
				if (child.gameObject.activeSelf) DescribeUnder(child, path + "/" + child.name, lines);
			}
		}
	}
}

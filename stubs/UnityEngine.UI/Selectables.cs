// Stand-in for Unity's UI controls (not Unity): Selectable, Button, Toggle, ToggleGroup, InputField and their value types; no visual transitions.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] Color m_NormalColor;
		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock { m_NormalColor = Color.white };
			}
		}
	}

	[Serializable]
	public struct SpriteState { }

	[Serializable]
	public class AnimationTriggers { }

	[Serializable]
	public struct Navigation
	{
		/// <summary>
		/// Only None and Automatic exist here. Unity's Navigation.Mode also has Horizontal,
		/// Vertical and Explicit, and its mode property, which is read-only below, can also be set.
		/// </summary>
		[Flags] public enum Mode { None = 0, Automatic = 3 }

		[SerializeField] Mode m_Mode;
		public Mode mode { get { return m_Mode; } }
		public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		/// <summary>
		/// Unity's navigation and transition properties can also be set; in this stub both are
		/// read-only.
		/// </summary>
		public Navigation navigation { get { return m_Navigation; } }
		public Transition transition { get { return m_Transition; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
		public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				// A control that stops being interactable loses the selection, as in Unity.
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}

		/// <summary>Own interactable flag and every CanvasGroup above (up to one with ignoreParentGroups) interactable.</summary>
		public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.AllowAll(gameObject, g => g.interactable); }

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	/// <summary>
	/// Unlike Unity's Button, this one does not implement ISubmitHandler, so a submit event does
	/// not press it. Only a left pointer click runs onClick.
	/// </summary>
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set { m_Group = value; if (m_Group != null && m_IsOn && IsActive()) m_Group.NotifyToggleOn(this); }
		}

		/// <summary>Setting a new value raises onValueChanged; a toggle on turns the others of its group off.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				// Unity also requires the group itself to be active and enabled before it applies
				// the group rule here. This stub checks only the toggle's own IsActive.
				if (m_Group != null && IsActive())
				{
					if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
					{
						m_IsOn = true;
						m_Group.NotifyToggleOn(this);
					}
				}
				onValueChanged.Invoke(m_IsOn);
			}
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		/// <summary>
		/// Members are the Toggles whose group field points here, found by a search. Unity's
		/// ToggleGroup instead keeps a list that toggles register with, and its NotifyToggleOn
		/// throws for a toggle that is not in that list. This stub makes no such check.
		/// </summary>
		IEnumerable<Toggle> Members()
		{
			foreach (var t in FindObjectsOfType<Toggle>())
				if (t.group == this) yield return t;
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var t in Members())
				if (t != toggle) t.isOn = false;
		}

		public bool AnyTogglesOn()
		{
			foreach (var t in Members())
				if (t.isOn) return true;
			return false;
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = string.Empty;
		[SerializeField] Text m_TextComponent;
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }

		/// <summary>A new value updates the label and raises onValueChanged; the same value does nothing.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == value) return;
				// Unlike Unity, no character limit or content-type validation trims the value
				// before it is stored.
				value = (value ?? string.Empty).Replace("\0", string.Empty);
				m_Text = value;
				if (m_TextComponent != null) m_TextComponent.text = m_Text;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
	}
}

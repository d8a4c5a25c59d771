// Stand-in for Unity's UnityEngine.UI (uGUI) components: Graphic, Text, Image, RawImage, Selectable, Button, Toggle,
// ToggleGroup, InputField. Nothing is drawn; the components keep their state, Button/Toggle clicks run their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public virtual bool IsInteractable() { return m_Interactable; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick;

		public ButtonClickedEvent onClick
		{
			get { return UnityEventBase.Owned(ref m_OnClick, this); }
			set { m_OnClick = value; if (value != null) value._owner = this; }
		}

		// a click: runs onClick when the button is active and interactable (as Unity's event system does)
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private ToggleGroup m_Group;
		[SerializeField] private bool m_IsOn;
		[SerializeField] private ToggleEvent m_OnValueChanged;

		public ToggleEvent onValueChanged
		{
			get { return UnityEventBase.Owned(ref m_OnValueChanged, this); }
			set { m_OnValueChanged = value; if (value != null) value._owner = this; }
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				m_Group = value;
				if (m_Group != null && m_IsOn && IsActive()) m_Group.NotifyToggleOn(this);
			}
		}

		// setting it fires onValueChanged when the value changes; in a group, turning one on turns the others off,
		// and the last one on stays on unless the group allows switching off
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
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

		private void OnEnable()
		{
			if (m_Group != null && m_IsOn) m_Group.NotifyToggleOn(this);
		}

		// a click flips the toggle when it is active and interactable
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] private bool m_AllowSwitchOff;

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		// the members are the active toggles whose group is this one (Unity registers them while enabled)
		private List<Toggle> Members()
		{
			List<Toggle> members = new List<Toggle>();
			foreach (Toggle t in FindObjectsOfType<Toggle>())
			{
				if (t.group == this && t.IsActive()) members.Add(t);
			}
			return members;
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in Members())
			{
				if (t != toggle) t.isOn = false;
			}
		}

		public bool AnyTogglesOn()
		{
			foreach (Toggle t in Members())
			{
				if (t.isOn) return true;
			}
			return false;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			List<Toggle> on = new List<Toggle>();
			foreach (Toggle t in Members())
			{
				if (t.isOn) on.Add(t);
			}
			return on;
		}
	}

	public class InputField : Selectable
	{
	}
}

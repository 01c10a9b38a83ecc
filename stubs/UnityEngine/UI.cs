// Stand-in for Unity's UI components (UnityEngine.UI) and events (UnityEngine.Events): Text,
// Dropdown and Button, with what the game's scripts and the host set and read. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action listener) { listeners.Add(listener); }
		public void Invoke() { foreach (Action listener in listeners.ToArray()) listener(); }
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();

		public void AddListener(Action<T> listener) { listeners.Add(listener); }
		public void Invoke(T value) { foreach (Action<T> listener in listeners.ToArray()) listener(value); }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
	}

	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Dropdown : MonoBehaviour
	{
		public class OptionData
		{
			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }

			public override string ToString()
			{
				return text;
			}
		}

		int selected;

		public List<OptionData> options = new List<OptionData>();
		public Text captionText;
		public UnityEvent<int> onValueChanged = new UnityEvent<int>();

		/// <summary>
		/// As in Unity, setting a new value clamps it to the options, shows it and raises
		/// onValueChanged; with no options it does nothing.
		/// </summary>
		public int value
		{
			get { return selected; }
			set
			{
				if (value == selected || options.Count == 0)
					return;
				selected = Mathf.Max(0, Math.Min(value, options.Count - 1));
				RefreshShownValue();
				onValueChanged.Invoke(selected);
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = selected < options.Count ? options[selected].text : "";
		}

		public void ClearOptions()
		{
			options.Clear();
			selected = 0;
			RefreshShownValue();
		}

		public void AddOptions(List<string> texts)
		{
			texts.ForEach(t => options.Add(new OptionData(t)));
			RefreshShownValue();
		}
	}
}

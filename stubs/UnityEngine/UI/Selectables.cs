// Stand-in for UnityEngine.UI widgets: Selectable, Button, Toggle, Slider, InputField, Dropdown and ScrollRect keep their state and raise their events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Widgets raise their events at once from setters and pointer calls, with no navigation,
    /// drawing or canvas groups; SpriteState holds only pressedSprite, while Unity's also has
    /// highlighted, selected and disabled sprites.
    /// </summary>
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    // Base of the interactive widgets: the interactable flag and the target graphic; the pointer methods are for subclasses.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Two of Unity's four transitions are here, so SpriteSwap is 1, not Unity's 2, and the
        /// default is None, not ColorTint.
        /// </summary>
        public enum Transition
        {
            None,
            SpriteSwap
        }

        private bool _interactable = true;

        public bool interactable
        {
            get { return _interactable; }
            set { _interactable = value; }
        }

        public Transition transition { get; set; }

        public SpriteState spriteState { get; set; }

        private Graphic _targetGraphic;

        // The graphic on the same object (a blank Image on a placeholder, as a prefab's button has one).
        public Image image
        {
            get
            {
                if (_targetGraphic == null && gameObject != null)
                {
                    _targetGraphic = GetComponent<Graphic>() ?? GetComponent<Image>();
                }
                return _targetGraphic as Image;
            }
        }

        /// <summary>
        /// Only the widget's own flag counts; Unity's also gives false under a CanvasGroup with
        /// interactable off.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return _interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    // A click raises onClick when the button is active and interactable.
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
        }

        /// <summary>
        /// eventData is not read, so any click counts; Unity's Button reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            _onClick.Invoke();
        }
    }

    // Keeps isOn; a click flips it when the toggle is active and interactable.
    public class Toggle : Selectable, IPointerClickHandler
    {
        /// <summary>
        /// A plain value: setting or flipping it raises no event, while Unity's Toggle invokes
        /// onValueChanged.
        /// </summary>
        public bool isOn { get; set; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    // value stays within minValue..maxValue; a change stretches the fill rect to the normalized value.
    public class Slider : Selectable
    {
        private float _minValue;
        private float _maxValue = 1f;
        private float _value;
        [SerializeField]
        private RectTransform _fillRect;

        public RectTransform fillRect
        {
            get { return _fillRect; }
        }

        public float minValue
        {
            get { return _minValue; }
            // Set returns early when value already fits the new range, so the fill is not redrawn;
            // Unity's Slider updates its visuals after each range change.
            set
            {
                _minValue = value;
                Set(_value);
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        private float NormalizedValue
        {
            get
            {
                if (_maxValue == _minValue)
                {
                    return 0f;
                }
                return Math.Clamp((_value - _minValue) / (_maxValue - _minValue), 0f, 1f);
            }
        }

        /// <summary>
        /// There is no onValueChanged here; Unity's Slider raises it whenever the clamped value
        /// changes.
        /// </summary>
        private void Set(float input)
        {
            float low = Math.Min(_minValue, _maxValue);
            float high = Math.Max(_minValue, _maxValue);
            float clamped = Math.Clamp(input, low, high);
            if (clamped == _value)
            {
                return;
            }
            _value = clamped;
            UpdateFill();
        }

        private void UpdateFill()
        {
            if (_fillRect == null)
            {
                return;
            }
            _fillRect.anchorMin = new Vector2(0f, _fillRect.anchorMin.y);
            _fillRect.anchorMax = new Vector2(NormalizedValue, _fillRect.anchorMax.y);
        }
    }

    // Keeps its text; a change raises onValueChanged and shows or hides the placeholder.
    // onValidateInput is the hook for typed characters (none are typed headless).
    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = "";
        private readonly OnChangeEvent _onValueChanged = new OnChangeEvent();
        private readonly SubmitEvent _onEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged
        {
            get { return _onValueChanged; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
        }

        public OnValidateInput onValidateInput { get; set; }

        private Graphic _placeholder;

        // The graphic shown while the text is empty: the child named Placeholder (a blank one on a placeholder prefab).
        public Graphic placeholder
        {
            get
            {
                if (_placeholder == null && transform != null)
                {
                    Transform child = transform.Find("Placeholder");
                    if (child != null)
                    {
                        _placeholder = child.GetComponent<Graphic>() ?? child.GetComponent<Text>();
                    }
                }
                return _placeholder;
            }
        }

        public string text
        {
            get { return _text; }
            set
            {
                string newText = value ?? "";
                if (_text == newText)
                {
                    return;
                }
                _text = newText;
                Graphic shown = placeholder;
                if (shown != null)
                {
                    shown.enabled = newText.Length == 0;
                }
                _onValueChanged.Invoke(newText);
            }
        }
    }

    // value indexes options (kept within them).
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        private List<OptionData> _options = new List<OptionData>();
        private int _value;

        public List<OptionData> options
        {
            get { return _options; }
            set { _options = value ?? new List<OptionData>(); }
        }

        public int value
        {
            get { return _value; }
            // Only the index is kept: no caption is refreshed and no onValueChanged is raised,
            // unlike Unity's Dropdown.
            set
            {
                _value = _options.Count == 0 ? 0 : Math.Clamp(value, 0, _options.Count - 1);
            }
        }
    }

    // Scrolls its content inside the viewport: the normalized position moves the content
    // (0 = bottom / left, 1 = top / right) and a change raises onValueChanged.
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 _normalizedPosition = new Vector2(0f, 1f);
        private readonly ScrollRectEvent _onValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged
        {
            get { return _onValueChanged; }
        }

        [SerializeField]
        private RectTransform _content;
        [SerializeField]
        private RectTransform _viewport;

        public RectTransform content
        {
            get { return _content; }
        }

        public RectTransform viewport
        {
            get { return _viewport; }
        }

        public bool vertical { get; set; } = true;

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetAxis(0), GetAxis(1)); }
            // onValueChanged fires inside the setter here; Unity's ScrollRect raises it in
            // LateUpdate after the content moves.
            set
            {
                Vector2 before = normalizedPosition;
                SetAxis(value.x, 0);
                SetAxis(value.y, 1);
                Changed(before);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetAxis(0); }
            set
            {
                Vector2 before = normalizedPosition;
                SetAxis(value, 0);
                Changed(before);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return GetAxis(1); }
            set
            {
                Vector2 before = normalizedPosition;
                SetAxis(value, 1);
                Changed(before);
            }
        }

        private RectTransform ViewRect
        {
            get { return _viewport != null ? _viewport : transform as RectTransform; }
        }

        // How far the content reaches beyond the view on an axis (0 when it fits).
        private float Hidden(int axis)
        {
            RectTransform view = ViewRect;
            if (_content == null || view == null)
            {
                return 0f;
            }
            float contentSize = axis == 0 ? _content.rect.width : _content.rect.height;
            float viewSize = axis == 0 ? view.rect.width : view.rect.height;
            return Math.Max(0f, contentSize - viewSize);
        }

        private float GetAxis(int axis)
        {
            float hidden = Hidden(axis);
            // When the content fits, the last stored value is returned; Unity's ScrollRect gives 0
            // or 1 instead.
            if (hidden <= 0f)
            {
                return axis == 0 ? _normalizedPosition.x : _normalizedPosition.y;
            }
            Vector2 pos = _content.anchoredPosition;
            return axis == 0 ? -pos.x / hidden : 1f - pos.y / hidden;
        }

        private void SetAxis(float value, int axis)
        {
            if (axis == 0)
            {
                _normalizedPosition = new Vector2(value, _normalizedPosition.y);
            }
            else
            {
                _normalizedPosition = new Vector2(_normalizedPosition.x, value);
            }
            float hidden = Hidden(axis);
            if (hidden > 0f)
            {
                Vector2 pos = _content.anchoredPosition;
                _content.anchoredPosition = axis == 0
                    ? new Vector2(-value * hidden, pos.y)
                    : new Vector2(pos.x, (1f - value) * hidden);
            }
        }

        private void Changed(Vector2 before)
        {
            Vector2 after = normalizedPosition;
            if (after.x != before.x || after.y != before.y)
            {
                _onValueChanged.Invoke(after);
            }
        }
    }
}

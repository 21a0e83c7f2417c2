// Stand-in for Advanced Color Picker (AdvancedColorPicker): the picker holds its colour and tells its listeners
// when the colour changes.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace AdvancedColorPicker
{
    [Serializable]
    public class ColorChangedEvent : UnityEvent<Color> { }

    public class ColorPicker : MonoBehaviour
    {
        [SerializeField] Color currentColor = Color.white;

        public ColorChangedEvent OnColorChanged = new ColorChangedEvent();

        public Color CurrentColor
        {
            get => currentColor;
            set
            {
                if (currentColor == value) return;
                currentColor = value;
                OnColorChanged.Invoke(currentColor);
            }
        }
    }
}

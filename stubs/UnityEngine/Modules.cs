// Stand-in for UnityEngine.InputSystem (the mouse), UnityEngine.Localization (localized strings, the
// selected locale, LocalizeStringEvent), UnityEngine.Analytics (Gender), UnityEngine.VFX (VisualEffect)
// and TMPro (TextMeshProUGUI).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.InputSystem
{
    public class Vector2Control
    {
        private Vector2 _value;

        public Vector2 ReadValue() => _value;

        /// <summary>
        /// What the device reports; the host's input or a test sets it.
        /// </summary>
        public void Set(Vector2 p_value) => _value = p_value;
    }

    public class Mouse
    {
        public static Mouse current { get; } = new();

        public Vector2Control position { get; } = new();
        public Vector2Control scroll { get; } = new();
    }
}

namespace UnityEngine.Localization
{
    public class Locale
    {
        public Locale(string p_code) => Code = p_code;

        public string Code { get; }
    }

    /// <summary>
    /// A string table entry: one text per locale code, read for the selected locale.
    /// </summary>
    public class LocalizedString
    {
        private readonly Dictionary<string, string> _texts = new();

        public LocalizedString() { }

        public LocalizedString(string p_localeCode, string p_text) => _texts[p_localeCode] = p_text;

        public string this[string p_localeCode]
        {
            set => _texts[p_localeCode] = value;
        }

        public bool IsEmpty => _texts.Count == 0;

        public string GetLocalizedString() =>
            _texts.TryGetValue(Settings.LocalizationSettings.SelectedLocale.Code, out string text) ? text : string.Empty;
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        private static Locale _selectedLocale = new("en");

        public static event Action<Locale> SelectedLocaleChanged;

        public static Locale SelectedLocale
        {
            get => _selectedLocale;
            set
            {
                _selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
    }
}

namespace UnityEngine.Analytics
{
    public enum Gender { Male, Female, Unknown }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;

        public void SetText(string p_text) => text = p_text;
    }
}

// Stand-in for part of the outside RSG.Editor.Controls assembly: the settings store and its
// pages. Values are persisted as text, and XElement values as elements.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace RSG.Editor.Controls.Settings
{
    /// <summary>
    /// Identifies a setting by id and name.
    /// </summary>
    public sealed class SettingStoreKey : IEquatable<SettingStoreKey>
    {
        public SettingStoreKey(Guid id, string name)
        {
            Id = id;
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public Guid Id { get; }

        public string Name { get; }

        public static bool operator ==(SettingStoreKey left, SettingStoreKey right) => Equals(left, right);

        public static bool operator !=(SettingStoreKey left, SettingStoreKey right) => !Equals(left, right);

        public bool Equals(SettingStoreKey other)
        {
            return other is object && Id == other.Id && Name == other.Name;
        }

        public override bool Equals(object obj) => Equals(obj as SettingStoreKey);

        public override int GetHashCode() => Id.GetHashCode() ^ Name.GetHashCode();

        public override string ToString() => Name;
    }

    /// <summary>
    /// Names the setting that changed.
    /// </summary>
    public class SettingChangedEventArgs : EventArgs
    {
        public SettingChangedEventArgs(SettingStoreKey key)
        {
            Key = key;
        }

        public SettingStoreKey Key { get; }
    }

    /// <summary>
    /// A page of the settings dialog.
    /// </summary>
    public interface ISettingsPage
    {
        /// <summary>
        /// Dot-separated category, such as "Platforms.PS4".
        /// </summary>
        string CategoryPath { get; }

        UserControl Control { get; }

        void ApplySettings(ISettingsStore store);

        void BindSettings(ISettingsStore store);
    }

    /// <summary>
    /// Holds the application's settings.
    /// </summary>
    public interface ISettingsStore
    {
        event EventHandler<SettingChangedEventArgs> SettingChanged;

        event EventHandler Loaded;

        bool IsLoaded { get; }

        IReadOnlyList<ISettingsPage> SettingsPages { get; }

        void RegisterSetting<T>(SettingStoreKey key, T defaultValue);

        T GetSetting<T>(SettingStoreKey key);

        void SetSetting<T>(SettingStoreKey key, T value);

        void SetSettingOrRemoveDefault<T>(SettingStoreKey key, T value);

        void RegisterSettingsPage(ISettingsPage page);
    }

    /// <summary>
    /// The settings store: values set by the user, defaults registered by their owners, and a
    /// file that keeps the values across runs.
    /// </summary>
    public class SettingsStore : ISettingsStore
    {
        private readonly Dictionary<SettingStoreKey, object> _defaults = new Dictionary<SettingStoreKey, object>();
        private readonly Dictionary<SettingStoreKey, object> _values = new Dictionary<SettingStoreKey, object>();
        private readonly List<ISettingsPage> _pages = new List<ISettingsPage>();

        public event EventHandler<SettingChangedEventArgs> SettingChanged;

        public event EventHandler Loaded;

        public bool IsLoaded { get; private set; }

        public IReadOnlyList<ISettingsPage> SettingsPages => _pages;

        public void RegisterSetting<T>(SettingStoreKey key, T defaultValue)
        {
            _defaults[key ?? throw new ArgumentNullException(nameof(key))] = defaultValue;
        }

        /// <summary>
        /// The stored value, else the registered default, else the type's default.
        /// </summary>
        public T GetSetting<T>(SettingStoreKey key)
        {
            if (_values.TryGetValue(key, out object value))
            {
                if (!(value is T) && value != null)
                {
                    value = Convert<T>(value);
                    _values[key] = value;
                }

                return (T)value;
            }

            return _defaults.TryGetValue(key, out object defaultValue) && defaultValue is T typed ? typed : default;
        }

        public void SetSetting<T>(SettingStoreKey key, T value)
        {
            bool changed = !Equals(GetSetting<T>(key), value);
            _values[key] = value;
            if (changed)
            {
                SettingChanged?.Invoke(this, new SettingChangedEventArgs(key));
            }
        }

        /// <summary>
        /// Stores the value, or removes it when it equals the registered default.
        /// </summary>
        public void SetSettingOrRemoveDefault<T>(SettingStoreKey key, T value)
        {
            if (!_defaults.TryGetValue(key, out object defaultValue) || !Equals(defaultValue, value))
            {
                SetSetting(key, value);
                return;
            }

            bool changed = !Equals(GetSetting<T>(key), value);
            _values.Remove(key);
            if (changed)
            {
                SettingChanged?.Invoke(this, new SettingChangedEventArgs(key));
            }
        }

        public void RegisterSettingsPage(ISettingsPage page)
        {
            _pages.Add(page ?? throw new ArgumentNullException(nameof(page)));
        }

        /// <summary>
        /// Reads the saved values; a missing file counts as empty. Raises <see cref="Loaded"/>.
        /// </summary>
        public void Load(string path)
        {
            if (File.Exists(path))
            {
                foreach (XElement setting in XDocument.Load(path).Root.Elements("Setting"))
                {
                    SettingStoreKey key = new SettingStoreKey(Guid.Parse((string)setting.Attribute("Id")), (string)setting.Attribute("Name"));
                    XElement element = setting.Elements().FirstOrDefault();
                    _values[key] = element != null ? new XElement(element) : (object)setting.Value;
                }
            }

            IsLoaded = true;
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        public void Save(string path)
        {
            XElement root = new XElement("Settings");
            foreach (KeyValuePair<SettingStoreKey, object> pair in _values.Where(p => p.Value != null))
            {
                object content = pair.Value as XElement ?? (object)ToText(pair.Value);
                root.Add(new XElement("Setting", new XAttribute("Id", pair.Key.Id), new XAttribute("Name", pair.Key.Name), content));
            }

            new XDocument(root).Save(path);
        }

        private static string ToText(object value)
        {
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        private static object Convert<T>(object value)
        {
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value.ToString());
        }
    }
}

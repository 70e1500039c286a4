/*
 * Keeps one console's gamepad and remote-input options in fields and persists them all as a single
 * XElement under one store key. The constructor loads the values at once if the store is loaded,
 * otherwise on the store's Loaded event. Each property setter goes through the SetProperty
 * override, which rebuilds the whole element and writes it back when the value changed. Only
 * values that differ from their defaults are written as child elements, and LoadSettings reads
 * missing ones back with the same defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using RSG.Base.Extensions;
using RSG.Editor;
using RSG.Editor.Controls.ConsoleRemoteViewer.Input;
using RSG.Editor.Controls.Settings;

namespace RemoteConsoleViewer.Settings
{
  internal class GamepadSettings : NotifyPropertyChangedBase
  {
    #region Constants

    /// <summary>
    /// These are the child element names in the stored XML and, except for LocalIp, also the names
    /// passed to SetProperty, since each matches its property; renaming one changes both.
    /// </summary>
    private const string AllowGamePadsWithoutFocusElementName = "AllowGamePadsWithoutFocus";
    private const string AllowHostInputElementName = "AllowHostInput";
    private const string AutoDetectGamepadInputElementName = "AutoDetectGamePadInput";
    private const string LocalIpElementName = "LocalIp";
    private const string ConsolePortElementName = "ConsolePort";
    private const string RemoteInputModeElementName = "RemoteInputMode";
    private const String GamePadOutputModeElementName = "GamePadOutputMode";
    private const String UpdateFrequencyElementName = "UpdateFrequency";

    #endregion // Constants

    #region Fields

    /// <summary>
    /// Defaults supplied by the concrete console class; they decide which modes are omitted on save
    /// and which are used on load.
    /// </summary>
    private readonly RemoteInputMode _defaultInputMode;
    private readonly GamePadOutputModes _defaultOutputMode;

    private readonly SettingStoreKey _settingsKey;
    private readonly ISettingsStore _settingsStore;

    private bool _allowGamePadsWithoutFocus;
    private bool _allowHostInput;
    private bool _autoDetectGamePadInput;
    private IPAddress _localIpAddress;
    private int _consolePort;
    private RemoteInputMode _remoteInputMode;
    private GamePadOutputModes _gamePadOutputMode;
    private int _updateFrequency;

    #endregion // Fields

    public GamepadSettings(SettingStoreKey settingsKey, ISettingsStore settingsStore,
      RemoteInputMode defaultInputMode, GamePadOutputModes defaultOutputMode)
    {
      _settingsKey = settingsKey;
      _settingsStore = settingsStore ?? throw new ArgumentNullException(nameof(settingsStore));

      _defaultInputMode = defaultInputMode;
      _defaultOutputMode = defaultOutputMode;

      // Until the store loads, the fields keep their type defaults (false, 0, null) and only
      // OnLoaded fills them.
      if (_settingsStore.IsLoaded)
      {
        LoadSettings();
      }
      else
      {
        _settingsStore.Loaded += OnLoaded;
      }
    }

    #region Properties

    public bool AllowGamePadsWithoutFocus
    {
      get => _allowGamePadsWithoutFocus;
      set => SetProperty(ref _allowGamePadsWithoutFocus, value, AllowGamePadsWithoutFocusElementName);
    }

    public bool AllowHostInput
    {
      get => _allowHostInput;
      set => SetProperty(ref _allowHostInput, value, AllowHostInputElementName);
    }

    public bool AutoDetectGamePadInput
    {
      get => _autoDetectGamePadInput;
      set => SetProperty(ref _autoDetectGamePadInput, value, AutoDetectGamepadInputElementName);
    }

    public IPAddress LocalIpForRemoteInput
    {
      get => _localIpAddress;
      // Passes the property name rather than LocalIpElementName, which differs from it.
      set => SetProperty(ref _localIpAddress, value, nameof(LocalIpForRemoteInput));
    }

    public int ConsolePort
    {
      get => _consolePort;
      set => SetProperty(ref _consolePort, value, ConsolePortElementName);
    }

    public RemoteInputMode RemoteInputMode
    {
      get => _remoteInputMode;
      set => SetProperty(ref _remoteInputMode, value, RemoteInputModeElementName);
    }

    public GamePadOutputModes GamePadOutputMode
    {
      get => _gamePadOutputMode;
      set => SetProperty(ref _gamePadOutputMode, value, GamePadOutputModeElementName);
    }

    public int UpdateFrequency
    {
      get => _updateFrequency;
      set => SetProperty(ref _updateFrequency, value, UpdateFrequencyElementName);
    }

    #endregion // Properties

    #region Overrides

    /// <summary>
    /// The base call reports whether the field was set; only when it returns true is the full
    /// element rebuilt and saved.
    /// </summary>
    protected override bool SetProperty<T>(ref T field, T value, IEqualityComparer<T> comparer, IEnumerable<string> names)
    {
      var result = base.SetProperty(ref field, value, comparer, names);
      if (result)
        UpdateSettings();

      return result;
    }

    #endregion

    #region Methods

    private static XElement CreateParentXElement()
    {
      return new XElement("GamepadSettings");
    }

    /// <summary>
    /// Example: with every value at its default except ConsolePort set to 27124, the result is a
    /// GamepadSettings element holding only a ConsolePort child of 27124. Enum modes are compared
    /// and written as their int values.
    /// </summary>
    private XElement ConvertSettingsToXElement()
    {
      var element = CreateParentXElement();
      CreateElementIfNotDefault(element, AllowGamePadsWithoutFocusElementName, AllowGamePadsWithoutFocus, true);
      CreateElementIfNotDefault(element, AllowHostInputElementName, AllowHostInput, true);
      CreateElementIfNotDefault(element, AutoDetectGamepadInputElementName, AutoDetectGamePadInput, true);
      CreateElementIfNotDefault(element, LocalIpElementName, LocalIpForRemoteInput?.ToString(), null);
      CreateElementIfNotDefault(element, ConsolePortElementName, ConsolePort, 27123);
      CreateElementIfNotDefault(element, RemoteInputModeElementName, (int) RemoteInputMode, (int) _defaultInputMode);
      CreateElementIfNotDefault(element, GamePadOutputModeElementName, (int) GamePadOutputMode, (int) _defaultOutputMode);
      CreateElementIfNotDefault(element, UpdateFrequencyElementName, UpdateFrequency, 60);
      return element;
    }

    /// <summary>
    /// Saves us writing an entire xml from scratch.
    /// </summary>
    private void CreateElementIfNotDefault<T>(XElement parent, string elementName, T value, T defaultValue)
    {
      // object.Equals treats two nulls as equal, so a null local IP is never written.
      if (Equals(value, defaultValue)) 
        return;
      
      parent.Add(new XElement(elementName, value));
    }

    /// <summary>
    /// Reads each individual setting saved in the XElementStore
    /// </summary>
    private void LoadSettings()
    {
      // A null stored value, the registered default, becomes an empty element, so every read below
      // takes its fallback.
      XElement element = _settingsStore.GetSetting<XElement>(_settingsKey) ?? CreateParentXElement();

      // Fields are assigned directly rather than through the properties, so loading them does not
      // call UpdateSettings and write the element back.
      _allowGamePadsWithoutFocus = element.GetSubElementValue(AllowGamePadsWithoutFocusElementName, true);
      _allowHostInput = element.GetSubElementValue(AllowHostInputElementName, true);
      _autoDetectGamePadInput = element.GetSubElementValue(AutoDetectGamepadInputElementName, true);
      //ipaddress type has no static helper methods
      _consolePort = element.GetSubElementValue(ConsolePortElementName, 27123);
      _remoteInputMode = element.GetSubElementValue(RemoteInputModeElementName, _defaultInputMode);
      _gamePadOutputMode = element.GetSubElementValue(GamePadOutputModeElementName, _defaultOutputMode);
      _updateFrequency = element.GetSubElementValue(UpdateFrequencyElementName, 60);

      // A missing LocalIp element yields null, which IPAddress.TryParse rejects, leaving the
      // address null. Unlike the other values, it is assigned through the property, so a change
      // here goes through SetProperty and rewrites the stored element.
      if (IPAddress.TryParse(element.GetSubElementValue<string>(LocalIpElementName, null), out var ipAddress))
      {
        LocalIpForRemoteInput = ipAddress;
      }
      else
      {
        LocalIpForRemoteInput = null;
      }
    }

    private void OnLoaded(object sender, EventArgs e)
    {
      LoadSettings();
      // Unsubscribing makes this a one-time load, so later Loaded events do not overwrite the
      // in-memory values.
      _settingsStore.Loaded -= OnLoaded;
    }

    private void UpdateSettings()
    {
      XElement element = ConvertSettingsToXElement();
      // The whole element replaces the previous value under this key, so every save carries all
      // non-default values.
      _settingsStore.SetSetting(_settingsKey, element);
    }

    #endregion
  }
}

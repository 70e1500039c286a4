using System;
using System.Collections.Generic;
using System.Xml.Linq;
using RSG.Base.Extensions;
using RSG.Editor;
using RSG.Editor.Controls.Settings;

namespace RemoteConsoleViewer.Settings
{
  /// <summary>
  /// Responsible for storing the user defined stream settings, such as resolution, framerate and volume.
  ///
  /// The properties are deliberately decoupled from their backing values to allow the stream control to notify
  /// the settings class of changes. This keeps the flow of data clean and able to save settings as soon as
  /// they are changed, rather than on stream close.
  ///
  /// Settings values should be defined in <see cref="StreamSettings"/>.
  /// </summary>
  internal class StreamSettings : NotifyPropertyChangedBase
  {
    #region Constants

    private const string StreamVolumeElementName = "Volume";
    private const string StreamIsMutedElementName = "IsMuted";

    #endregion

    #region Fields
    
    private readonly SettingStoreKey _settingsKey;
    private readonly ISettingsStore _settingsStore;

    /// <summary>
    /// These fields keep their type defaults, zero volume and unmuted, until the store has loaded.
    /// </summary>
    private double _volume;
    private bool _isMuted;

    #endregion

    public StreamSettings(SettingStoreKey settingsKey, ISettingsStore settingsStore)
    {
      _settingsKey = settingsKey;
      _settingsStore = settingsStore ?? throw new ArgumentNullException(nameof(settingsStore));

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

    public double Volume
    {
      get => _volume;
      set => SetProperty(ref _volume, value, StreamVolumeElementName);
    }

    public bool IsMuted
    {
      get => _isMuted;
      set => SetProperty(ref _isMuted, value, StreamIsMutedElementName);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Every successful change writes the whole element back to the store right away.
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
      return new XElement("StreamSettings");
    }

    private XElement ConvertSettingsToXElement()
    {
      var element = CreateParentXElement();
      // Volume 1.0 and unmuted are not written; an all-default state saves an empty StreamSettings
      // element.
      CreateElementIfNotDefault(element, StreamVolumeElementName, Volume, 1.0);
      CreateElementIfNotDefault(element, StreamIsMutedElementName, IsMuted, false);
      return element;
    }

    /// <summary>
    /// Saves us writing an entire xml from scratch.
    /// </summary>
    private void CreateElementIfNotDefault<T>(XElement parent, string elementName, T value, T defaultValue)
    {
      // Doubles are compared exactly, so 0.9999 is saved while 1.0 is not.
      if (Equals(value, defaultValue))
        return;

      parent.Add(new XElement(elementName, value));
    }

    /// <summary>
    /// Reads each individual setting saved in the XElementStore
    /// </summary>
    private void LoadSettings()
    {
      // A missing setting is treated as an empty element so both reads fall back to 1.0 and false.
      XElement element = _settingsStore.GetSetting<XElement>(_settingsKey) ?? CreateParentXElement();

      // Loading sets the fields directly, so no change notification or save happens here.
      _volume = element.GetSubElementValue(StreamVolumeElementName, 1.0);
      _isMuted = element.GetSubElementValue(StreamIsMutedElementName, false);
    }

    private void OnLoaded(object sender, EventArgs e)
    {
      LoadSettings();
      // Unsubscribes after the first load so later Loaded events do not overwrite in-memory
      // values.
      _settingsStore.Loaded -= OnLoaded;
    }

    private void UpdateSettings()
    {
      var element = ConvertSettingsToXElement();
      _settingsStore.SetSetting(_settingsKey, element);
    }

    #endregion
  }
}

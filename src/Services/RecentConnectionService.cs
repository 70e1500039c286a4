/*
 * Stores recent game connections in the application's MRU list and keeps a HashSet of them in step
 * with that list. RecentConnectionData converts a connection to and from a four-string array in
 * MruDataIndex order and compares itself with records, live connections or raw arrays.
 * RecentConnectionService writes to the MRU list on add and remove. While it does,
 * _ignoreMruChanged is set so that its own CollectionChanged handler ignores those edits. Changes
 * made to the list from elsewhere arrive through OnMruListChanged, which rebuilds the set and
 * raises the same Added and Removed events.
 */
using RSG.Base;
using RSG.Editor;
using RSG.Editor.Controls;
using RSG.Editor.SharedCommands;
using RSG.Platform;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Holds connection data in a form suitable for storage in the MRU list.
    /// </summary>
    public class RecentConnectionData
    {
        /// <summary>
        /// These are the positions of the fields in the MRU string array; COUNT (4) is the required
        /// array length.
        /// </summary>
        private enum MruDataIndex
        {
            DevIp = 0,
            GameIp = 1,
            ConnectionType = 2,
            Platform = 3,

            COUNT
        };

        public RecentConnectionData(IRemoteConnection remoteConnection)
        {
            DevIpAddress = remoteConnection.DevIpAddress;
            GameIpAddress = remoteConnection.IpAddress;
            ConnectionType = remoteConnection.ConnectionType;
            ConnectionPlatform = remoteConnection.Platform;
            DisplayName = GetDisplayName();
        }
        /// <summary>
        /// An array whose length is not 4 throws ArgumentException. A malformed IP makes
        /// IPAddress.Parse throw, and an unknown enum name makes Enum.Parse throw.
        /// </summary>
        public RecentConnectionData(String[] mruData)
        {
            if (mruData.Length != (int)MruDataIndex.COUNT)
            {
                throw new ArgumentException("Item count of mruData provided to RecentConnectionData is invalid.");
            }
            DevIpAddress = IPAddress.Parse(mruData[(int)MruDataIndex.DevIp]);
            GameIpAddress = IPAddress.Parse(mruData[(int)MruDataIndex.GameIp]);
            ConnectionType = (ConnectionType)Enum.Parse(typeof(ConnectionType), mruData[(int)MruDataIndex.ConnectionType]);
            ConnectionPlatform = (Platform)Enum.Parse(typeof(Platform), mruData[(int)MruDataIndex.Platform]);
            DisplayName = GetDisplayName();
        }
        public string DisplayName 
        {
            get;
        }
        public IPAddress DevIpAddress
        {
            get;
        }
        public IPAddress GameIpAddress
        {
            get;
        }
        public ConnectionType ConnectionType
        {
            get;
        }
        public Platform ConnectionPlatform
        {
            get;
        }

        /// <summary>
        /// This accepts a RecentConnectionData, a live IRemoteConnection or a raw MRU string array.
        /// Anything else, or null, gives false.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            if (obj == null)
                return false;

            if (obj is RecentConnectionData)
                return Equals(obj as RecentConnectionData);

            if (obj is IRemoteConnection)
                return Equals(obj as IRemoteConnection);

            return obj is string[] && Equals(obj as string[]);
        }
        public Boolean Equals(RecentConnectionData other)
        {
            if (other == null)
                return false;

            // All four fields must match, the same fields GetHashCode combines, so HashSet lookups
            // treat equal records as duplicates.
            return (ConnectionType.Equals(other.ConnectionType) &&
                    ConnectionPlatform.Equals(other.ConnectionPlatform) &&
                    DevIpAddress.Equals(other.DevIpAddress) &&
                    GameIpAddress.Equals(other.GameIpAddress));
        }
        public Boolean Equals(IRemoteConnection remoteConnection)
        {
            if (remoteConnection == null)
                return false;

            return (ConnectionType.Equals(remoteConnection.ConnectionType) &&
                    ConnectionPlatform.Equals(remoteConnection.Platform) &&
                    DevIpAddress.Equals(remoteConnection.DevIpAddress) &&
                    GameIpAddress.Equals(remoteConnection.IpAddress));
        }
        public Boolean Equals(String[] mruData)
        {
            if (mruData == null)
                return false;

            if (mruData.Length != (int)MruDataIndex.COUNT)
                return false;

            return (mruData[(int)MruDataIndex.DevIp] == DevIpAddress.ToString() &&
                    mruData[(int)MruDataIndex.GameIp] == GameIpAddress.ToString() &&
                    mruData[(int)MruDataIndex.ConnectionType] == ConnectionType.ToString() &&
                    mruData[(int)MruDataIndex.Platform] == ConnectionPlatform.ToString());
        }
        /// <summary>
        /// XOR of the four field hashes, so records equal by Equals(RecentConnectionData) hash
        /// alike.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return DevIpAddress.GetHashCode() ^
                   GameIpAddress.GetHashCode() ^
                   ConnectionType.GetHashCode() ^
                   ConnectionPlatform.GetHashCode();
        }
        public override String ToString()
        {
            return DisplayName;
        }

        public String[] ToMruData()
        {
            // The output is the exact layout the string-array constructor parses, so a round trip
            // restores an equal record.
            String[] mruData = new string[(int)MruDataIndex.COUNT];
            mruData[(int)MruDataIndex.DevIp] = DevIpAddress.ToString();
            mruData[(int)MruDataIndex.GameIp] = GameIpAddress.ToString();
            mruData[(int)MruDataIndex.ConnectionType] = ConnectionType.ToString();
            mruData[(int)MruDataIndex.Platform] = ConnectionPlatform.ToString();

            return mruData;
        }

        private String GetDisplayName()
        {
            // Also used as the MRU item's key, so a game IP other than the dev IP is shown too,
            // giving entries that differ only in their game IP labels of their own.
            string gameIp = GameIpAddress.Equals(DevIpAddress) ? "" : $", Game IP: {GameIpAddress}";
            return $"{ConnectionPlatform.PlatformToFriendlyName()} ({ConnectionType}) - IP: {DevIpAddress}{gameIp}";
        }
    }
    public class RecentConnectionService : IRecentConnectionService
    {
        /// <summary>
        /// Identifies this list in every RegisterMruList, GetMruList, AddToMruList and
        /// RemoveFromMruList call.
        /// </summary>
        private const string ConnectionMruListId = "Connections";
        /// <summary>
        /// The cap of 10 entries is passed to the application when the list is registered.
        /// </summary>
        private const Int32 ConnectionMruListMaxItems = 10;

        private readonly RsBasicApplication _application;
        private readonly GameSessionProvider _gameSessionProvider;
        /// <summary>
        /// Mirrors the MRU list's entries as parsed records; the set, not the list, is what callers
        /// read.
        /// </summary>
        private HashSet<RecentConnectionData> _recentConnections;

        /// <summary>
        /// Ignores further changes to MRU List.
        /// Required to prevent <see cref="OnMruListChanged"/> to be triggered (infinite loop)
        /// from modifications sent to MRU List by its owner.
        /// </summary>
        private Boolean _ignoreMruChanged = false;

        /// <summary>
        /// Both events fire after the set and the MRU list have been updated, including for changes
        /// that came from outside.
        /// </summary>
        public event EventHandler<SimpleEventArgs<RecentConnectionData>> RecentConnectionAdded;
        public event EventHandler<SimpleEventArgs<RecentConnectionData>> RecentConnectionRemoved;

        /// <summary>
        /// The list must be registered before GetMruList can return it. The handler is attached
        /// before the set is built from the list's current entries.
        /// </summary>
        public RecentConnectionService(RsBasicApplication application, GameSessionProvider gameSessionProvider)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            _gameSessionProvider = gameSessionProvider ?? throw new ArgumentNullException(nameof(gameSessionProvider));

            _application.RegisterMruList(
                ConnectionMruListId,
                true,
                RockstarCommands.OpenFileFromMru,
                new Guid("4D1D1F87-0ED7-4D35-BA16-F73E7CB457A4"),
                new Guid("817A3C48-DE5E-4498-A88D-E2CABE972BE7"),
                new Guid("C56AE6B4-AD14-4426-A2C1-FF2737084715"),
                ConnectionMruListMaxItems);

            ReadOnlyObservableCollection<IMultiCommandItem> mruList = _application.GetMruList(ConnectionMruListId);
            ((INotifyCollectionChanged)mruList).CollectionChanged += OnMruListChanged;
            _recentConnections = GetRecentConnectionsFromMruList(mruList);
        }

        public HashSet<RecentConnectionData> RecentConnections => _recentConnections;

        private HashSet<RecentConnectionData> GetRecentConnectionsFromMruList(ReadOnlyObservableCollection<IMultiCommandItem> mruList)
        {
            // Each entry's command parameter is read as Tuple<string, string[]>, and Item2 holds
            // the MRU array; a parameter of any other type gives null, and reading Item2 then
            // throws.
            return mruList.Select(m => m.GetCommandParameter().ParameterAsObject as Tuple<string, string[]>)
                          .Select(p => new RecentConnectionData(p.Item2))
                          .ToHashSet();
        }

        public void AddConnection(RecentConnectionData recentConnection)
        {
            // Duplicates, judged by Equals and GetHashCode, are ignored silently and raise no
            // event.
            if (_recentConnections.Contains(recentConnection))
                return;

            _recentConnections.Add(recentConnection);
            // The flag stops OnMruListChanged from acting on this write and re-entering
            // AddConnection.
            _ignoreMruChanged = true;
            _application.AddToMruList(ConnectionMruListId, recentConnection.DisplayName, recentConnection.ToMruData());
            _ignoreMruChanged = false;
            RecentConnectionAdded?.Invoke(this, new SimpleEventArgs<RecentConnectionData>(recentConnection));
        }

        public void RemoveConnection(RecentConnectionData recentConnection)
        {
            // This runs and raises the event even if the record was not in the set. The MRU entry
            // is found by DisplayName.
            _recentConnections.Remove(recentConnection);
            _ignoreMruChanged = true;
            _application.RemoveFromMruList(ConnectionMruListId, recentConnection.DisplayName);
            _ignoreMruChanged = false;
            RecentConnectionRemoved?.Invoke(this, new SimpleEventArgs<RecentConnectionData>(recentConnection));
        }

        public Boolean CanConnectTo(RecentConnectionData recentConnection)
        {
            // The connection must still resolve to a live connection and must not be the one
            // already selected. A null selection compares unequal, so it does not block the
            // connection.
            return _gameSessionProvider.GetRecentRemoteConnection(recentConnection) != null &&
                   !recentConnection.Equals(_gameSessionProvider.SelectedConnection);
        }

        /// <summary>
        /// Keep internal Mru data in sync with changes made elsewhere.
        /// </summary>
        private void OnMruListChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_ignoreMruChanged)
                return;

            // Moves only reorder the list and leave the set unchanged.
            if (e.Action == NotifyCollectionChangedAction.Move)
                return;

            // This query is lazy, so each Any below re-reads the list as it is at that moment.
            IEnumerable<String[]> mruData = (sender as ReadOnlyObservableCollection<IMultiCommandItem>)
                                            .Select(m => (m.GetCommandParameter().ParameterAsObject as Tuple<string, string[]>).Item2);

            if (e.Action == NotifyCollectionChangedAction.Reset ||
                e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Replace)
            {
                // A copy is enumerated because RemoveConnection changes _recentConnections, which
                // would break enumeration of the set itself.
                foreach (RecentConnectionData recentConnection in _recentConnections.ToHashSet())
                {
                    // A Reset drops every record. Remove and Replace drop only records whose
                    // arrays no longer appear in the list.
                    if (e.Action == NotifyCollectionChangedAction.Reset ||
                        !mruData.Any(m => recentConnection.Equals(m)))
                    {
                        RemoveConnection(recentConnection);
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Every entry is passed on, but AddConnection skips records already in the set, so
                // only new entries are added and raise events.
                foreach (String[] data in mruData)
                {
                    AddConnection(new RecentConnectionData(data));
                }
            }
        }
    }
}

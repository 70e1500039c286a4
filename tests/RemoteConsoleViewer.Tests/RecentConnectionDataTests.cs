/*
 * Tests how a recent connection converts to and from the string array that the recent list
 * persists. A rebuilt entry equals the original, compares equal to both its string array and its
 * source connection, and keeps the display name. A RAG game with no linked dev kit is stored and
 * found by its game address. A string array of the wrong length, or one holding an unparsable
 * address, is rejected.
 */
using System;
using System.Collections.Generic;
using System.Net;
using RemoteConsoleViewer.Services;
using RSG.Editor.Controls.ConsoleRemoteViewer;
using RSG.Platform;
using RSG.Rag.Contracts.Data;
using Xunit;

namespace RemoteConsoleViewer.Tests
{
    /// <summary>
    /// Recent connections, as the recent list stores them.
    /// </summary>
    public class RecentConnectionDataTests
    {
        private static ConsoleRemoteConnection CreateDevKitConnection()
        {
            // The two addresses differ, so a round trip that mixed them up would fail.
            return new ConsoleRemoteConnection(
                new ConsoleTarget(Platform.Prospero, "ps5-kit", IPAddress.Parse("127.0.0.12"), IPAddress.Parse("127.0.0.22")));
        }

        [Fact]
        public void ARecentConnectionSurvivesTheRoundTripThroughItsMruStrings()
        {
            ConsoleRemoteConnection connection = CreateDevKitConnection();
            RecentConnectionData recent = new RecentConnectionData(connection);

            string[] mruData = recent.ToMruData();
            RecentConnectionData rebuilt = new RecentConnectionData(mruData);

            Assert.Equal(recent, rebuilt);
            // Equals is checked against a string array and a connection, which are of other types,
            // so Assert.True is used instead of Assert.Equal.
            Assert.True(recent.Equals(mruData));
            Assert.True(rebuilt.Equals(connection));
            Assert.Equal(recent.DisplayName, rebuilt.DisplayName);
        }

        [Fact]
        public void ARagGameWithNoLinkedDevKitIsKeptAndMatchedByItsGameAddress()
        {
            RagRemoteConnection connection = new RagRemoteConnection(new GameConnection
            {
                GameIP = IPAddress.Parse("127.0.0.23"),
                RagProxyIP = IPAddress.Loopback,
                Platform = "Prospero",
            });
            HashSet<RecentConnectionData> recent = new HashSet<RecentConnectionData>();

            // Contains below finds a separately rebuilt copy only if its GetHashCode and Equals
            // agree with those of the entry added here.
            Assert.True(recent.Add(new RecentConnectionData(connection)));
            RecentConnectionData rebuilt = new RecentConnectionData(new RecentConnectionData(connection).ToMruData());

            Assert.Contains(rebuilt, recent);
            Assert.True(rebuilt.Equals(connection));
        }

        [Fact]
        public void MruDataOfTheWrongLengthOrWithABadAddressThrows()
        {
            string[] mruData = new RecentConnectionData(CreateDevKitConnection()).ToMruData();

            // A one-element array fails with ArgumentException. For the bad address only some
            // exception is required, since its type is not pinned down.
            Assert.Throws<ArgumentException>(() => new RecentConnectionData(new[] { mruData[0] }));
            mruData[1] = "not-an-address";
            Assert.ThrowsAny<Exception>(() => new RecentConnectionData(mruData));
        }
    }
}

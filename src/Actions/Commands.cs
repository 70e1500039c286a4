/*
 * Builds every routed command of the viewer once, in the static constructor, from a single factory
 * that reads its strings from a resource table in this class's own namespace and assembly. The
 * factory pairs each command with an icon. Each command sits in a Lazy field, so the command
 * object is made only when its public property first reads Value. The action classes in this
 * namespace bind to those properties on the main window.
 */
using System;
using RSG.Editor;
using RSG.Editor.SharedCommands;
using RemoteConsoleViewer.Images;

namespace RemoteConsoleViewer.Actions
{
    internal static class Commands
    {
        #region Constructor

        static Commands()
        {
            // One owner type serves two purposes: it locates the resource table and it is passed
            // to the factory as the owner of every command.
            Type ownerType = typeof(Commands);
            // The resource base name is the namespace plus a fixed suffix, here
            // "RemoteConsoleViewer.Actions.Resources.CommandStringTable". The table must exist
            // under that name in this assembly.
            RockstarRoutedCommandCreator factory =
                new RockstarRoutedCommandCreator(
                    new CommandResourceManager(
                            ownerType.Namespace + ".Resources.CommandStringTable",
                            ownerType.Assembly),
                    ownerType);
            // The string is the identifier the factory receives for this command. The image is the
            // icon shown for it.
            ConnectToRunningInstanceCommand = factory.CreateLazyCommand(
                "ConnectToRunningInstance",
                RemoteConsoleViewerImages.Connect);
            DisconnectRunningInstanceCommand = factory.CreateLazyCommand(
                "DisconnectRunningInstance",
                RemoteConsoleViewerImages.Disconnect);

            FullscreenCommand = factory.CreateLazyCommand("Fullscreen", CommonIcons.Expand);
            OpenScreenshotViewerCommand = factory.CreateLazyCommand("OpenScreenshotViewer",
                RemoteConsoleViewerImages.OpenScreenshotViewer);
            // The identifier is "TakeQuickJpgScreenshot" while the field is
            // TakeQuickJpgScreenCommand. The public property uses the identifier's spelling.
            TakeQuickJpgScreenCommand = factory.CreateLazyCommand("TakeQuickJpgScreenshot",
                RemoteConsoleViewerImages.TakeQuickJpgScreenshot);
            OpenScreenshotFolderCommand = factory.CreateLazyCommand("OpenScreenshotFolder",
                RemoteConsoleViewerImages.OpenScreenshotFolder);
            // The identifier "Record" backs the Recording property, and "TimedRecord" backs
            // TimedRecording.
            RecordingCommand = factory.CreateLazyCommand("Record", RemoteConsoleViewerImages.Record);
            TimedRecordingCommand = factory.CreateLazyCommand("TimedRecord", RemoteConsoleViewerImages.TimedRecord);

            // Uses the same Connect icon as ConnectToRunningInstance, but it is a separate command
            // with its own identifier.
            ConnectToInstanceCommand = factory.CreateLazyCommand("ConnectToInstance",
                RemoteConsoleViewerImages.Connect);
        }

        #endregion // Constructor

        #region Properties

        public static RockstarRoutedCommand ConnectToRunningInstance
        {
            // Reading Value creates the command on first access. Later reads return that same
            // instance, so a binding and a menu that use this property share one command.
            get { return ConnectToRunningInstanceCommand.Value; }
        }

        public static RockstarRoutedCommand DisconnectRunningInstance
        {
            get { return DisconnectRunningInstanceCommand.Value; }
        }

        public static RockstarRoutedCommand ConnectToInstance => ConnectToInstanceCommand.Value;

        public static RockstarRoutedCommand Fullscreen => FullscreenCommand.Value;

        public static RockstarRoutedCommand OpenScreenshotViewer => OpenScreenshotViewerCommand.Value;

        public static RockstarRoutedCommand TakeQuickJpgScreenshot => TakeQuickJpgScreenCommand.Value;

        public static RockstarRoutedCommand OpenScreenshotFolder => OpenScreenshotFolderCommand.Value;

        public static RockstarRoutedCommand Recording => RecordingCommand.Value;

        public static RockstarRoutedCommand TimedRecording => TimedRecordingCommand.Value;

        #endregion // Properties

        #region Member Data

        /// <summary>
        /// These fields are assigned only in the static constructor and are readonly afterwards.
        /// Each public property reads one of them.
        /// </summary>
        private static readonly Lazy<RockstarRoutedCommand> ConnectToRunningInstanceCommand;
        private static readonly Lazy<RockstarRoutedCommand> DisconnectRunningInstanceCommand;
        private static readonly Lazy<RockstarRoutedCommand> ConnectToInstanceCommand;
        private static readonly Lazy<RockstarRoutedCommand> FullscreenCommand;
        private static readonly Lazy<RockstarRoutedCommand> OpenScreenshotViewerCommand;
        private static readonly Lazy<RockstarRoutedCommand> TakeQuickJpgScreenCommand;
        private static readonly Lazy<RockstarRoutedCommand> OpenScreenshotFolderCommand;
        private static readonly Lazy<RockstarRoutedCommand> RecordingCommand;
        private static readonly Lazy<RockstarRoutedCommand> TimedRecordingCommand;

        #endregion // Member Data
    } // Commands
} // RemoteConsoleViewer.Actions

// Stand-in for part of the outside console remote viewer assembly: the input modes of the
// remote input manager (RSG.Editor.Controls.ConsoleRemoteViewer.Input).
namespace RSG.Editor.Controls.ConsoleRemoteViewer.Input
{
    /// <summary>
    /// How input reaches the console.
    /// </summary>
    public enum RemoteInputMode
    {
        Legacy,
        NonInteractive,
        Interactive,
        PrioritySocket,
    }

    /// <summary>
    /// The kind of gamepad that the console is told is attached.
    /// </summary>
    public enum GamePadOutputModes
    {
        Xbox360,
        DualShock4,
    }
}

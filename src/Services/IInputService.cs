using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows.Input;
using RSG.Rag.Contracts.Data;

namespace RemoteConsoleViewer.Services
{
    /// <summary>
    /// Forwards keyboard and mouse input to the connected console; mouse coordinates come with the
    /// width and height they are measured against.
    /// </summary>
    public interface IInputService
    {
        /// <summary>
        /// Queues a key event with the specified key.
        /// </summary>
        Task QueueKeyboardEventAsync(KeyboardEvent evt, Key key);

        /// <summary>
        /// Queues a mouse event with the specified coordinates.
        /// </summary>
        Task QueueMouseEventAsync(MouseEvent evt, double x, double y, int wheelDelta, double width, double height);
    }
}

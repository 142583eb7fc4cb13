/*
 * Exposes one read-only command byte per camera action: movement, zoom, focus and iris, each with
 * its own stop byte, plus Recall, Save and Clear.
 */
namespace DCS_100.ViewModel
{
    public interface IProtocolType
    {
        byte MoveUp { get; }

        byte MoveDown { get; }

        byte MoveLeft { get; }

        byte MoveRight { get; }

        byte StopMove { get; }

        byte ZoomIn { get; }

        byte ZoomOut { get; }

        byte StopZoom { get; }

        byte FocusNear { get; }

        byte FocusFar { get; }

        byte StopFocus { get; }

        byte IrisLarge { get; }

        byte IrisSmall { get; }

        byte StopIris { get; }

        byte Recall { get; }

        byte Save { get; }

        byte Clear { get; }
    }
}

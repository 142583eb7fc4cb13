/*
 * Page contract with forward/backward move flags, target indexes and a read-only page type.
 */
namespace DCS_100.MainPage
{
    internal interface ICanMove
    {
        bool CanMoveForward { get; set; }

        bool CanMoveBackward { get; set; }

        int ForwardIndex { get; set; }

        int BackwardIndex { get; set; }

        Model.PageType PageType { get; }
    }
}

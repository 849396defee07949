namespace Dordaria._Selector
{
    /// <summary>A thing on the board the selector can mark as available or aimed at.</summary>
    public interface ISelectableGridObject
    {
        void ShowAvailable();
        void HideAvailable();
        void ShowAimed();
        void HideAimed();
    }
}

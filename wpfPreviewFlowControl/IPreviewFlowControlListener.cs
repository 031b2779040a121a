namespace wpfPreviewFlowControl
{
    /// <summary>
    /// Registered with PreviewFlowControl.AddListener, and told the index of the current item when
    /// the user scrolls the control: with the scroll bar, the mouse wheel or a click on a carousel
    /// item. ScrollTo itself tells no one.
    /// </summary>
    public interface IPreviewFlowControlListener
    {
        void OnScrollTo(int index);
    }
}

/// <summary>
/// The visibility half of UIScrollView.
/// </summary>
public partial class UIScrollView
{
    /// <summary>
    /// Shows or hides each item through ScrollItemView.checkVisible with the content's current
    /// vertical offset.
    /// </summary>
    void checkItemVisible()
    {
        if (content == null)
            return;
        float offsetY = content.anchoredPosition.y;
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].checkVisible(offsetY);
        }
    }
}

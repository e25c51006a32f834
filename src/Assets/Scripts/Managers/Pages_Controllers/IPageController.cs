/// <summary>
/// Two calls, one to show a page's UI and one to hide it.
/// </summary>
public interface IPageController
{
    void ShowUI();
    void HideUI();
}

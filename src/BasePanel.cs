using UnityEngine;

/// <summary>
/// A screen or pop-up that UIManager opens and closes. Opening activates it, passes the arguments to
/// SetParams and runs OnStartAnimation(true); closing runs OnStartAnimation(false), whose hide ends in
/// OnEndAnimation(false), and then OnPanelClosed.
/// </summary>
public abstract class BasePanel : BaseEventPanel
{
    public virtual void SetParams(params object[] args)
    {

    }

    /// <summary>
    /// Shows or hides at once. Overrides that animate call OnEndAnimation when the animation ends.
    /// </summary>
    protected virtual void OnStartAnimation(bool isShow)
    {
        OnEndAnimation(isShow);
    }

    protected void OnEndAnimation(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public virtual void OnPanelClosed()
    {

    }

    /// <summary>
    /// Arguments go to SetParams only when there are some, so a panel reopened without arguments
    /// keeps the ones it had.
    /// </summary>
    internal void Open(object[] args)
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        if (args.Length > 0)
        {
            SetParams(args);
        }
        OnStartAnimation(true);
    }

    internal void Close(bool isPlayAnimation)
    {
        if (isPlayAnimation)
        {
            OnStartAnimation(false);
        }
        else
        {
            OnEndAnimation(false);
        }
        OnPanelClosed();
    }
}

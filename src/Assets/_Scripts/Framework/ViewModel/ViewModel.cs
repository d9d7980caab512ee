using System;

/// <summary>
/// Base of the view models. ViewModelManager subscribes HandleNotification to each name InterestedNotifications gives;
/// a view model calls DispatchChange when its data changed, which calls the views' ChangeHandler.
/// </summary>
public class ViewModel
{
    public Action ChangeHandler;

    public virtual string[] InterestedNotifications()
    {
        return new string[0];
    }

    public virtual void HandleNotification(Notice notice)
    {
    }

    protected void DispatchChange()
    {
        if (ChangeHandler != null)
        {
            ChangeHandler();
        }
    }
}

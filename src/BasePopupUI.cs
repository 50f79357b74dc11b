using System;
using UnityEngine;

/// <summary>
/// Base of the popup dialogs. show activates the dialog and, once its 0.3 s pop ends, calls
/// ShowAnimationEnd and then the caller's callback; hide deactivates it, then calls
/// HideAnimationEnd and the callback.
/// </summary>
public class BasePopupUI : MonoBehaviour
{
    public Transform trans { get { return transform; } }

    public virtual void show(Action showCompleteEvent = null, System.Object data = null)
    {
        gameObject.SetActive(true);
        Go.to(trans, 0.3f, new GoTweenConfig()).setOnCompleteHandler(
            (c) =>
            {
                ShowAnimationEnd();
                if (showCompleteEvent != null)
                {
                    showCompleteEvent();
                }
            }
        );
    }

    public virtual void hide(Action hideCompleteEvent)
    {
        gameObject.SetActive(false);
        HideAnimationEnd();
        if (hideCompleteEvent != null)
        {
            hideCompleteEvent();
        }
    }

    public virtual void onBack()
    {
    }

    public virtual void ShowAnimationEnd()
    {
    }

    public virtual void HideAnimationEnd()
    {
    }
}

using UnityEngine;

/// <summary>
/// Base of every screen MenuManager switches between. A menu with a Panel shows and hides that
/// Panel itself; MenuManager shows or hides the menu's own GameObject only when Panel is null.
/// </summary>
public class Menu : MonoBehaviour
{
    public GameObject Panel;

    public virtual void MyStart()
    {
    }

    public virtual void MyEnable()
    {
        if (Panel != null)
        {
            Panel.SetActive(true);
        }
    }

    public virtual void MyDisable()
    {
        if (Panel != null)
        {
            Panel.SetActive(false);
        }
    }

    public virtual void MyUpdate()
    {
    }
}

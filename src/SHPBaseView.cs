/*
 * A base view that opens, closes or toggles by changing whether its own GameObject is active;
 * subclasses may override each of these.
 */
using UnityEngine;

public class SHPBaseView : MonoBehaviour
{
    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public virtual void Switch()
    {
        // Toggles on activeSelf, so the parent's active state does not matter.
        gameObject.SetActive(!gameObject.activeSelf);
    }
}

/*
 * Base panel that caches its own Image at Awake so SetBackgroundColor can tint it, and does
 * nothing when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{
    private Image backing;

    private void Awake()
    {
        backing = GetComponent<Image>();
    }

    public virtual void SetBackgroundColor(Color c)
    {
        if (backing != null) backing.color = c;
    }
}

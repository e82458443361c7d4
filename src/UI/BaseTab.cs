using UnityEngine;

/// <summary>One tab of a tabbed popup; the popup switches tabs and passes interaction on.</summary>
public class BaseTab : MonoBehaviour
{
    public virtual void OnOpenedByTabClick()
    {
        Debug.Log("Tab opened: " + GetType().Name);
    }

    public virtual void SetInteraction(bool value) { }
}

/*
 * Base for HUD buttons: Start falls back to the Button on the same object, wires the click to
 * ButtonAction, and lets the subclass set its label.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>A HUD button: its Button's click runs ButtonAction.</summary>
public abstract class BaseMainUIButton : MonoBehaviour
{
    [SerializeField] protected Button Button;

    protected virtual void Start()
    {
        if (Button == null) Button = GetComponent<Button>();
        Button.onClick.AddListener(ButtonAction);
        SetText();
    }

    protected abstract void ButtonAction();
    protected abstract void SetText();
}

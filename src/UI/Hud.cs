/*
 * Lets several callers hide the HUD independently, each with its own key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The main screen's HUD and its buttons; hidden while any key holds it hidden.</summary>
public class Hud : MonoBehaviour
{
    [SerializeField] private Button PlayButton;
    [SerializeField] private Animator PlayButtonAnimator;
    [SerializeField] private TaskButton TaskButton;
    [SerializeField] private NewQuestIcon NewQuestIcon;
    [SerializeField] private DropFloatController LifeCounter;

    private readonly HashSet<string> _hiddenBy = new HashSet<string>();

    public void Hide(string key)
    {
        // Keys form a set. For example, after Hide("a"), Hide("b") and Show("a"), the HUD stays
        // hidden until Show("b"), and hiding twice with one key needs only one Show.
        _hiddenBy.Add(key);
        gameObject.SetActive(false);
    }

    public void Show(string key)
    {
        _hiddenBy.Remove(key);
        // An unknown key leaves the set unchanged but still shows the HUD when no keys are held.
        gameObject.SetActive(_hiddenBy.Count == 0);
    }
}

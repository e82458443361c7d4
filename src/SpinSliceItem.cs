/*
 * One slice of the spin wheel, filled from a package by Init.
 */
using com.calnero.managers.exchangeManager;
using UnityEngine;
using UnityEngine.UI;

public class SpinSliceItem : MonoBehaviour
{
    [SerializeField]
    private SpinWheel Wheel;

    [SerializeField]
    private Image Image;

    [SerializeField]
    private Text Text;
    
    /// <summary>
    /// Editor-time setup: references come from the children and the parent wheel, and each slice
    /// turns 45 degrees per sibling index. Index 3 sits at 135 degrees, and eight slices cover the
    /// full circle.
    /// </summary>
    private void OnValidate()
    {
        Image = GetComponentInChildren<Image>();
        Text = GetComponentInChildren<Text>();
        Wheel = transform.parent.GetComponent<SpinWheel>();

        transform.eulerAngles = new Vector3(0, 0, transform.GetSiblingIndex()*45);
    }

    public void Init(SpinPackage spinPackage)
    {
        Image.sprite = spinPackage.Sprite;
        Text.text = spinPackage.Text;
    }
}

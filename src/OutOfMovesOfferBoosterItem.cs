/*
 * One booster cell of the out-of-moves offer. Each setter shows the count as "x" plus the amount
 * (3 gives "x3") and swaps the icon to that booster's sprite, so one cell can show any of the four
 * boosters.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutOfMovesOfferBoosterItem : MonoBehaviour
{
    public Text amountText;
    public Image icon;

    public Sprite bombIcon;

    public Sprite fireworkIcon;

    public Sprite rainbowIcon;

    public Sprite planeIcon;

    public void SetBomb(int amount)
    {
        amountText.text = "x" + amount;
        icon.sprite = bombIcon;
    }

    public void SetFirework(int amount)
    {
        amountText.text = "x" + amount;
        icon.sprite = fireworkIcon;
    }

    public void SetRainbow(int amount)
    {
        amountText.text = "x" + amount;
        icon.sprite = rainbowIcon;
    }
    public void SetPlane(int amount)
    {
        amountText.text = "x" + amount;
        icon.sprite = planeIcon;
    }

}

/*
 * Shows the offered extra moves with a plus sign, so 5 reads "+5".
 */
using UnityEngine;
using UnityEngine.UI;

public class OutOfMovesOfferMovesItem : MonoBehaviour
{

    public Text amountText;

    public void SetAmount(int amount)
    {
        amountText.text = "+" + amount;
    }

}

/*
 * Lays out an out-of-moves offer. The move count goes to the moves item, and each booster with a
 * positive amount fills the next booster cell.
 */
using Match3;
using System.Collections.Generic;
using UnityEngine;

public class OutOfMovesOfferLayout : MonoBehaviour
{

    public OutOfMovesOfferMovesItem movesItem;

    public List<OutOfMovesOfferBoosterItem> boosterItems;

    public void SetOffer(OutOfMovesOfferInfo offer)
    {
        movesItem.SetAmount(offer.moveAmount);
        // Cells fill in the order plane, firework, bomb, rainbow, and zero amounts are skipped.
        // With only firework and rainbow, firework takes cell 0 and rainbow takes cell 1. The list
        // needs as many cells as there are positive amounts.
        int boosterIndex = 0;
        if (offer.planeAmount > 0)
        {
            boosterItems[boosterIndex].SetPlane(offer.planeAmount);
            boosterIndex++;
        }
        if (offer.fireworkAmount > 0)
        {
            boosterItems[boosterIndex].SetFirework(offer.fireworkAmount);
            boosterIndex++;
        }
        if (offer.bombAmount > 0)
        {
            boosterItems[boosterIndex].SetBomb(offer.bombAmount);
            boosterIndex++;
        }
        if (offer.rainbowAmount > 0)
        {
            boosterItems[boosterIndex].SetRainbow(offer.rainbowAmount);
            boosterIndex++;
        }
    }
}

/*
 * Data for RateAppPopup, always named "RateAppPopup". The caller sets Type, which defaults to
 * Like, and the yes and no actions after construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RateAppPopupData : PopupData
{
    public enum ContentType
    {
        Like,
        Rate
    }

    public ContentType Type;
    
    public UnityAction YesAction;
    public UnityAction NoAction;

    public RateAppPopupData(Action callback = null, Transform parent = null, List<object> quickParameters = null) : base("RateAppPopup", callback, parent, quickParameters)
    {
    }

}

/*
 * Popup data that adds the send-or-ask flag read by LifeRequestPopup. The other arguments go to
 * the base PopupData unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LifeRequestPopupData : PopupData
{
    public bool IsSend;

    public LifeRequestPopupData(string name, bool isSend, Action callback = null, Transform parent = null, List<object> quickParameters = null) : base(name, callback, parent, quickParameters)
    {
        IsSend = isSend;
    }
    
}

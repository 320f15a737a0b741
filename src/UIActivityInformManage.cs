using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIActivityInformManage : MonoBehaviour
{
    /// <summary>
    /// The reward popup with the bonus, whose items now take their bag slots; onClose is called
    /// once it is closed.
    /// </summary>
    public IEnumerator sucResult(List<FirstPurchaseData> bonus, Action onClose)
    {
        var dataMgr = Singleton<ActivityButtonManage>.Instance;
        dataMgr.freeBagSlots -= dataMgr.bagSlotsTaken(bonus);
        return dataMgr.showFailResult(onClose, dataMgr.systemTextManager.Get("reward_title"), dataMgr.getItemDes(bonus));
    }
}

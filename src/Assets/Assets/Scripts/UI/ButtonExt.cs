using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using UnityEngine.Events;
using Galletor.Hunter.Util.DataStat;
using Galletor.Hunter.Util.DataStat.Common;
using Galletor.Hunter.Framework.Sound;
using Galletor.Hunter.Controller.Sys;


public class ButtonExt : Button {    
    public UnityAction<GameObject> onClickExt;

    protected override void Start() {
        base.Start();
        this.onClick.AddListener(delegate() { onClickExt(gameObject); });
    }
}

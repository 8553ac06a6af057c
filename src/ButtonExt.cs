/*
 * Button subclass that, once started, forwards every click to onClickExt with the clicked button's
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using UnityEngine.Events;


public class ButtonExt : Button {    
    public UnityAction<GameObject> onClickExt;

    protected override void Start() {
        base.Start();
        this.onClick.AddListener(delegate() { onClickExt(gameObject); });
    }
}

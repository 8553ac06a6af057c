/*
 * Plays a sprite-sheet animation inside a UI element. On Show it builds a child object once,
 * holding a RawImage, a UVAnimation and a CanvasGroup that does not block clicks. The child is
 * sized to one cell of Texture_Res and placed under this transform. Starting is put off one frame
 * through M6Main.Instance.ExecuteAtNextFrame. While enabled, it follows the SystemSettingModel
 * effect switch through the EffectChange event, and in one-shot mode Update removes the child once
 * the frame counter completes a cycle.
 */
using Galletor.Hunter;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.Util;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIUVEffectItem : MonoBehaviour
{
    public Texture2D Texture_Res = null;
    public int FrameRate = 30;
    public int Row;
    public int Column;
    public int ChildCount;
    public Vector3 Scale = new Vector3(1, 1, 1);
    public bool IsStartShow = true;
    private GameObject _effect = null;
    private RawImage _rawImage = null;
    UVAnimation _uvAnim = null;
    
    bool _showOneTime = false;// 只播放一次，播放完上次就被销毁
	bool _isDestoryed = false; //已经被销毁
    /// <summary>
    /// Stores the settings and, if isStartShow is set, queues Show for the next frame. A child
    /// built earlier keeps its texture and animation settings, because Show only builds them while
    /// _effect is null.
    /// </summary>
    public void SetConfig(Texture2D textureRes, int row, int column, Vector3 scale, int childCount = 0, int frameRate = 30, bool isStartShow = true, bool showOneTime = false)
    {
        this.Row = row;
        this.Column = column;
        this.Scale = scale;
        this.ChildCount = childCount;
        this.FrameRate = frameRate;
		this.IsStartShow = isStartShow;
        this._showOneTime = showOneTime;
        Texture_Res = textureRes;
        if(IsStartShow)
        {
            DelayShow();
        }
    }
    public void DelayShow()
    {
        M6Main.Instance.ExecuteAtNextFrame(Show);
    }

    public void Show()
    {
        // _isDestoryed stops a Show queued by DelayShow from running after this component is gone.
        // A null texture, as DestoryEffect leaves it, also stops Show until SetConfig supplies a
        // new one.
        if (_isDestoryed == true || Texture_Res == null)
            return;
        if (_effect == null)
        {
            _effect = new GameObject("UIEffect");
            _rawImage = _effect.AddComponent<RawImage>();
            _rawImage.texture = Texture_Res;
            // One cell in pixels, by integer division: a 512x512 sheet with 4 rows and 4 columns
            // gives 128x128.
            _effect.GetComponent<RectTransform>().sizeDelta = new Vector2(Texture_Res.width / Column, Texture_Res.height / Row);

            _uvAnim = _effect.AddComponent<UVAnimation>();
            _uvAnim.SetConfig(Row, Column, ChildCount, FrameRate, IsStartShow);

            //设置UI不可点击
            CanvasGroup cg = _effect.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;

        }
        if (_effect != null)
        {
            DisplayUtils.SetParentTo(_effect.transform, this.transform);
            _effect.transform.localScale = Scale;
            _effect.SetActive(true);
        }

        // Runs after activation, so the global switch applies even when Show is called directly.
        if (!SystemSettingModel.Instance.effectImgSwitch)
            Hide();
    }
    public void Hide()
    {
        if (_effect)
        {
            _effect.SetActive(false);
        }
    }
    public void DestoryEffect()
    {
        if (_effect)
        {
            _effect.SetActive(false);
            GameObject.Destroy(_effect);
            _effect = null;
            Texture_Res = null;
        }
    }

    void EffectSettingChange()
    {
        if (SystemSettingModel.Instance.effectImgSwitch)
            Show();
        else
            Hide();
    }

    void Start()
    {
        if (!IsStartShow)
            return;
        DelayShow();
    }
    void OnEnable()
    {
        SystemSettingModel.Instance.EffectChange += EffectSettingChange;
        // Applies the current switch at once, because the event only reports later changes.
        EffectSettingChange();
    }
    void OnDisable()
    {
        SystemSettingModel.Instance.EffectChange -= EffectSettingChange;
    }
    void Update()
    {
        if (_showOneTime == false)
            return;

        if (_uvAnim == null)
            return;

        // With ChildCount 16, _curIndex reaches 16 just after SetCur(15) has run, and the child is
        // destroyed at that point.
        if (_uvAnim._curIndex != 0 && _uvAnim._curIndex % ChildCount == 0)
        {
            //销毁Texture
            DestoryEffect();
            return;
        }
    }

    void OnDestroy()
    {
        _isDestoryed = true;
    }
}

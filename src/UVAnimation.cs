/*
 * Moves a UVImage sprite sheet forward by one cell every 1/FrameRate seconds while IsPlayer is
 * true.
 */
using UnityEngine;

/// <summary>
/// UnityUV动画
/// </summary>
public class UVAnimation : UVImage
{
    float _frameSecends;
    float _lastTime;
    public int _curIndex;
    public int FrameRate = 30;
    public bool IsPlayer = true;

    /// <summary>
    /// Only stores the values. Init runs in Awake, which comes before this call when the component
    /// is added by AddComponent, and runs again in Start, where these values take effect.
    /// </summary>
    public void SetConfig(int row, int column, int childCount = 0, int frameRate = 30, bool isPlayer = true)
    {
        this.Row = row;
        this.Column = column;
        this.ChildCount = childCount;
        this.FrameRate = frameRate;
        this.IsPlayer = isPlayer;

    }
    protected override void Init()
    {
        base.Init();
        _curIndex = 1;
        _lastTime = _frameSecends =1f / FrameRate;
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (IsPlayer == false)
            return;
        _lastTime -= Time.deltaTime;
        if (_lastTime > 0)
	        return;
		SetCur(_curIndex++);
        // Adds the period back instead of resetting it, so leftover time carries over. At 14 fps
        // each period is about 0.071 s.
        _lastTime += _frameSecends;
    }
}

/*
 * Attaches a particle effect prefab under this object on demand, instantiating it once and reusing
 * that instance for later shows, and rescales the particle start sizes for the current screen.
 * Start shows it automatically unless IsStartShow is false.
 */
using UnityEngine;

public class UIEffectItem : MonoBehaviour {
	public GameObject Prefab_Effect;
    GameObject _effect;
    GameObject _fittedEffect;
    public bool IsStartShow = true;

    public void Show() {
        if (Prefab_Effect == null)
            return;
        if (_effect == null)
            _effect = Instantiate(Prefab_Effect) as GameObject;
        if (_effect != null) {
			Galletor.Hunter.Util.DisplayUtils.SetParentTo (_effect.transform, transform);
            _effect.SetActive(true);
            FitScale();
        }
    }

    /// <summary>
    /// The passed prefab is only instantiated when no effect exists yet; otherwise the current
    /// instance is shown again.
    /// </summary>
    public void ShowEx(GameObject Prefab_Effect)
    {
        if (Prefab_Effect == null)
            return;
        if (_effect == null)
            _effect = Instantiate(Prefab_Effect) as GameObject;
        if (_effect != null)
        {
            Galletor.Hunter.Util.DisplayUtils.SetParentTo(_effect.transform, transform);
            _effect.SetActive(true);
            FitScale();
        }
    }

    void FitScale() {
        // _fittedEffect keeps each instance from being scaled twice; only direct children's
        // particle systems change, e.g. on 1080x1920 the factor is 1080/640*960/1920 = 0.84375.
        if (_fittedEffect == _effect)
            return;
        _fittedEffect = _effect;
        int i = _effect.transform.childCount;
        while (i-- > 0) {
            var ps = _effect.transform.GetChild(i).GetComponent<ParticleSystem>();
            if (ps)
                ps.startSize *= Screen.width / 640f * 960f / Screen.height;
        }
    }

    public void Hide() {
        if (_effect)
            _effect.SetActive(false);
    }

    public void DestoryEffect() {
        if (_effect) {
            Destroy(_effect);
        }
    }

    
    void Start() {
        if (!IsStartShow) {
            return;
        }
        Show();
    }
}

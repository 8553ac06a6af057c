/*
 * Controls per-unit shader parameters and attached particle effects. When the model-loaded message
 * arrives, it gathers the skinned renderers' materials. After that, Fade and Exposure push their
 * values into every gathered material, and FadeAlphaOnDead and FadeExposureOnBirth work through
 * these two properties. Play and Remove attach and detach VFX prefabs under the unit's transform
 * by name.
 */
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Entities;

namespace Galletor.Hunter.Combat.Effects
{
    public class UnitEffect : MonoBehaviour
    {
        public float Exposure
        {
            get { return mExposure; }
            // Stores the value and writes it to _Exposure on every gathered material. Nothing is
            // written before the model has loaded.
            set
            {
                mExposure = value;
                foreach (var material in mMainMaterials)
                {
                    setExposure(material, value);
                }
                foreach (var material in mHintMaterials)
                {
                    setExposure(material, value);
                }
            }
        }

        public float Fade
        {
            get { return mFade; }
            // Fade 0 is fully opaque, because alpha is written as 1 - Fade: Fade 0.3 writes _Alpha
            // 0.7.
            set
            {
                mFade = value;
                foreach (var material in mMainMaterials)
                {
                    setAlpha(material, 1f - mFade);
                }
                foreach (var material in mHintMaterials)
                {
                    setAlpha(material, 1f - mFade);
                }
            }
        }

        private Unit mUnit;
        private float mExposure;
        private float mFade;
        private readonly List<Material> mMainMaterials = new List<Material>();
        private readonly List<Material> mHintMaterials = new List<Material>();

        public void Play(string effectId)
        {

            // Loads the prefab from Resources under VFX/. DestroyByDuration then removes the
            // instance after one non-looping run.
            var resource = Resources.Load<GameObject>("VFX/" + effectId);
            var effectObj = (GameObject) Instantiate(resource);
            effectObj.AddComponent<DestroyByDuration>();
            // Parenting with worldPositionStays false keeps the prefab's local offset relative to
            // the unit. The 1.2 scale is applied after parenting.
            effectObj.transform.SetParent(mUnit.Transform, false);
            effectObj.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        public void Remove(string effectId)
        {
            // Relies on Unity's default instance name, the prefab name plus (Clone). If several
            // copies exist, only the first match is removed.
            var child = mUnit.Transform.Find(effectId + "(Clone)");
            if (child != null)
            {
                Destroy(child.gameObject);
            }
        }

        protected void Awake()
        {
            mUnit = GetComponent<Unit>();
        }

        protected void OnUnitModelLoaded()
        {
            var unitTransform = mUnit.Model.Root.transform;
            var skinRenderers = unitTransform.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var skinRenderer in skinRenderers)
            {
                // Renderer.materials returns this renderer's own material instances, so later
                // parameter changes affect only this unit.
                mMainMaterials.AddRange(skinRenderer.materials);
            }

            // Resets to fully visible with no exposure once the materials are gathered.
            Fade = 0;
            Exposure = 0;
        }

        private static void setAlpha(Material material, float value)
        {
            material.SetFloat("_Alpha", value);
        }

        private static void setExposure(Material material, float value)
        {
            material.SetFloat("_Exposure", value);
        }
    }
}

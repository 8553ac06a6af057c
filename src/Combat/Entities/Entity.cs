/*
 * Base for combat entities. It caches its GameObject and Transform on first access through the two
 * properties.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Entities
{
    public class Entity : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Unit.Awake uses this property to add all its components.
        /// </summary>
        public GameObject GameObject
        {
            get
            {
                if (mGameObject == null)
                {
                    mGameObject = gameObject;
                }
                return mGameObject;
            }
        }

        public Transform Transform
        {
            get
            {
                if (mTransform == null)
                {
                    mTransform = transform;
                }
                return mTransform;
            }
        }

        #endregion

        #region Privates
        private GameObject mGameObject;
        private Transform mTransform;
        #endregion
    }
}

/*
 * Keeps a list of child components under a dedicated container GameObject and raises Changed on
 * each add or remove. Awake creates both the list and the container named by Name, so Add, Remove
 * and Clear need it to have run. Removal destroys the item's GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Hunter.Combat.Events;

namespace Galletor.Hunter.Combat.Entities
{
    public class ComponentCollection<T> : MonoBehaviour where T : Component
    {
        #region Events

        public event EventHandler<CollectionChangeEventArgs> Changed;

        #endregion

        #region Properties

        public List<T> Items { get; private set; }

        /// <summary>
        /// Subclasses override this to name their container object.
        /// </summary>
        protected virtual string Name
        {
            get { return "Items"; }
        }

        #endregion

        #region Methods

        public void Add(T item)
        {
            // Reparenting with worldPositionStays false keeps the item's local values, now
            // relative to the container.
            item.transform.SetParent(mRoot, false);
            Items.Add(item);

            raiseChanged(item, CollectionChangeMethod.Add);
        }

        public void Clear()
        {
            // Removes the first item until the list is empty. Each call shrinks the list, so the
            // loop ends.
            while (Items.Count > 0)
            {
                Remove(Items[0]);
            }
        }

        public void Remove(T item)
        {
            // An item that is not in the list, or is removed a second time, is ignored without an
            // event.
            if (!Items.Remove(item))
            {
                return;
            }
            // Handlers receive the item before Destroy is requested for its GameObject.
            raiseChanged(item, CollectionChangeMethod.Remove);
            Destroy(item.gameObject);
        }

        #endregion

        #region Unity Events

        protected virtual void Awake()
        {
            Items = new List<T>();

            mRoot = new GameObject(Name).transform;
            mRoot.SetParent(transform, false);
        }

        #endregion

        #region Privates

        private Transform mRoot;

        private void raiseChanged(T item, CollectionChangeMethod method)
        {
            if (Changed == null)
            {
                return;
            }
            Changed(this, new CollectionChangeEventArgs {Item = item, Method = method});
        }

        #endregion
    }
}

/*
 * A ScriptableObject asset holding a list edited in the Inspector, which code sees only as an
 * enumerable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Util
{
    public class ScriptableList<ItemType> : ScriptableObject
    {
        [SerializeField]
        protected List<ItemType> items;

        public IEnumerable<ItemType> Items
        {
            get { return items; }
        }
    }
}

/*
 * Abstract item list that a set entry fills; the carousel and preview subclasses build their own
 * tiles.
 */
using UnityEngine;
using System.Collections.Generic;
using Collectables.Model;

namespace Collectables.UI
{
    public abstract class EntryItemsContainer : MonoBehaviour
    {
        public abstract void Setup(List<ItemInfo> items);
    }
}

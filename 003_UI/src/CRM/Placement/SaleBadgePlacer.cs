/*
 * Places sale badge objects in a portrait or landscape container and, on tablets, moves every
 * tracked badge between the two when the device rotates. Start listens for badge-creation events
 * and, on tablets, for rotation events, then applies the current orientation once.
 * OnSaleBadgeInstantiated parents a badge by the current orientation, activates it and adds it to
 * the list that SetLayoutByOrientation re-parents.
 */
using System.Collections.Generic;
using DeviceOrientation;
using UnityEngine;

namespace CRM.Placement
{
    public class SaleBadgePlacer : MonoBehaviour
    {
        [SerializeField]
        private RectTransform saleBadgeContainer;
        [SerializeField]
        private RectTransform landscapeBadgeContainer;

        private List<GameObject> saleButtons;

        public void Start()
        {
            // The list must exist before the immediate SetLayoutByOrientation call below, which
            // iterates it.
            saleButtons = new List<GameObject>();

            GlobalState.EventService.Persistent.AddEventHandler<SaleBadgeInstantiatedEvent>(OnSaleBadgeInstantiated);
            if (DeviceRotationListener.runningOnTablet)
            {
                GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
                SetLayoutByOrientation(new DeviceRotationEvent(GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation));
            }
        }

        protected virtual void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<SaleBadgeInstantiatedEvent>(OnSaleBadgeInstantiated);
            GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
        }

        private void OnSaleBadgeInstantiated(SaleBadgeInstantiatedEvent saleBadgeInstantiatedEvent)
        {
            GlobalState.EventService.RemoveEventHandler<SaleBadgeInstantiatedEvent>(OnSaleBadgeInstantiated);
            // Any orientation other than Portrait, including upside-down portrait, sends the badge
            // to the landscape container.
            if (GlobalState.Instance.GetComponent<DeviceRotationListener>().screenOrientation == ScreenOrientation.Portrait)
            {
                // Passing false keeps the badge's local position, rotation and scale instead of
                // its world placement.
                saleBadgeInstantiatedEvent.salePrefab.transform.SetParent(saleBadgeContainer, false);
            }
            else
            {
                saleBadgeInstantiatedEvent.salePrefab.transform.SetParent(landscapeBadgeContainer, false);
            }
            saleBadgeInstantiatedEvent.salePrefab.SetActive(true);
            saleButtons.Add(saleBadgeInstantiatedEvent.salePrefab);
        }

        private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent)
        {
            if (rotationEvent.orientation == ScreenOrientation.Portrait)
            {
                foreach (GameObject button in saleButtons)
                {
                    // This SetParent overload keeps the world position, so localPosition is reset
                    // to zero next to put the badge at the container's origin.
                    button.transform.SetParent(saleBadgeContainer);
                    button.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                foreach (GameObject button in saleButtons)
                {
                    button.transform.SetParent(landscapeBadgeContainer);
                    button.transform.localPosition = Vector3.zero;
                }
            }
        }
    }
}

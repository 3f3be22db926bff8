/*
 * Swaps a scroll view's content between a vertical layout in portrait and a horizontal one
 * otherwise, on tablets only. Start subscribes to rotation events and applies the current
 * orientation at once. Each change swaps the layout group, moves the content to that orientation's
 * serialized position and turns vertical scrolling on or off.
 */
using DeviceOrientation;
using Service;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class LiveEventOrientationHandler : MonoBehaviour {
  [SerializeField]
  private RectTransform content;

  [SerializeField]
  private float verticalLayoutGroupSpacing;

  [SerializeField]
  private float horizontalLayoutGroupSpacing;

  [SerializeField]
  private Vector2 verticalContentPosition;

  [SerializeField]
  private Vector2 horizontalContentPosition;

  private void Start() {
    if (DeviceRotationListener.runningOnTablet) {
      GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
      // Applies the orientation the listener already holds, so the layout is right before any
      // rotation happens.
      SetLayoutByOrientation(new DeviceRotationEvent(SingletonBehaviour<GlobalState>.Instance.GetComponent<DeviceRotationListener>().screenOrientation));
    }
  }

  private void OnDestroy() {
    GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
  }

  private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent) {
    var horizontalLayoutGroup = content.GetComponent<HorizontalLayoutGroup>();
    var verticalLayoutGroup = content.GetComponent<VerticalLayoutGroup>();
    // Any orientation other than Portrait, upside-down portrait included, takes the horizontal
    // branch.
    if (rotationEvent.orientation == ScreenOrientation.Portrait) {
      if (horizontalLayoutGroup != null) {
        Destroy(horizontalLayoutGroup);
      }

      if (verticalLayoutGroup == null) {
        // Destroy takes effect only at the end of the frame, so the new group is added a frame
        // later, once the old one is gone. A group that is already the right type is kept.
        FrameUtil.OnNextFrame(() => {
          verticalLayoutGroup = content.gameObject.AddComponent<VerticalLayoutGroup>();
          verticalLayoutGroup.spacing = verticalLayoutGroupSpacing;
        });
      }

      content.anchoredPosition = verticalContentPosition;
      // Enable Vertical Scroll
      GetComponent<ScrollRect>().vertical = true;
    } else {
      if (verticalLayoutGroup != null) {
        Destroy(verticalLayoutGroup);
      }

      if (horizontalLayoutGroup == null) {
        FrameUtil.OnNextFrame(() => {
          horizontalLayoutGroup = content.gameObject.AddComponent<HorizontalLayoutGroup>();
          horizontalLayoutGroup.spacing = horizontalLayoutGroupSpacing;
        });
      }

      content.anchoredPosition = horizontalContentPosition;
      // Disable Vertical Scroll
      GetComponent<ScrollRect>().vertical = false;
    }
  }
}

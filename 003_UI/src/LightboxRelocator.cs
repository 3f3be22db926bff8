/*
 * Chooses which polygon set the Lightbox on this object uses, once at Start. A Google Pixel uses
 * its own set if non-empty; an exact 1125x2436 screen in either orientation uses the iPhone X set,
 * falling back to portrait; a tablet follows rotation events; everything else uses the portrait
 * set. OnDestroy removes the rotation handler.
 */
using FTUE;
using UnityEngine;
using System.Collections.Generic;
using DeviceOrientation;

[RequireComponent(typeof(FTUE.Lightbox))]
public class LightboxRelocator : MonoBehaviour
{
    private FTUE.Lightbox lightbox;

    [SerializeField]
    public List<FTUE.Lightbox.PolyInfo> portraitPolygons = new List<FTUE.Lightbox.PolyInfo>();
    [SerializeField]
    public List<FTUE.Lightbox.PolyInfo> landscapePolygons = new List<FTUE.Lightbox.PolyInfo>();
    [SerializeField]
    public List<FTUE.Lightbox.PolyInfo> iPhoneXPolygons = new List<FTUE.Lightbox.PolyInfo>();
    [SerializeField]
    public List<FTUE.Lightbox.PolyInfo> googlePixel2XLPolygons = new List<FTUE.Lightbox.PolyInfo>();

    protected void Start()
    {
        this.lightbox = this.GetComponent<FTUE.Lightbox>();

        if (GPXL.runningOnGooglePixel && googlePixel2XLPolygons.Count != 0)
        {
            lightbox.SetPolygons(googlePixel2XLPolygons);
        }
        else if (
            (Screen.width == 1125 && Screen.height == 2436)
            || (Screen.height == 1125 && Screen.width == 2436)
        )
        {
            // An empty iPhone X list falls back to the portrait polygons.
            lightbox.SetPolygons(iPhoneXPolygons.Count == 0 ? portraitPolygons : iPhoneXPolygons);
        }
        else if (DeviceRotationListener.runningOnTablet)
        {
            GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
            // Applies the current orientation at once, so the layout is right before any rotation
            // event arrives.
            SetLayoutByOrientation(new DeviceRotationEvent(Util.SingletonBehaviour<GlobalState>.Instance.GetComponent<DeviceRotationListener>().screenOrientation));
        }
        else
        {
            lightbox.SetPolygons(portraitPolygons);
        }
    }

    protected void OnDestroy()
    {
        // Pairs with the subscription made in Start on tablets.
        GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
    }

    private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent)
    {
        // Any orientation other than Portrait, upside-down portrait included, gets the landscape
        // polygons.
        lightbox.SetPolygons(rotationEvent.orientation == ScreenOrientation.Portrait ? portraitPolygons : landscapePolygons);
    }
}

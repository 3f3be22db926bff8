/*
 * Deactivates every GameObject that carries one of the listed tags, either on Start or when
 * FindAndDisableObjects is called from outside.
 */
using UnityEngine;
using Util;

public class DisableObjectsWithTag : MonoBehaviour
{
  [SerializeField]
  private string[] tags;
  [SerializeField]
  private bool runOnStart;

  [SerializeField]
  private bool delayAFrame;

  public void Start()
  {
    if (runOnStart)
    {
      // Waiting a frame lets objects that activate during this frame's Start calls be found too.
      if (delayAFrame)
      {
        FrameUtil.OnNextFrame(FindAndDisableObjects);
      }
      else
      {
        FindAndDisableObjects();
      }
    }
  }

  public void FindAndDisableObjects()
  {
    foreach (string tag in tags)
    {
      // Unity returns only active objects here, so objects that are already inactive are skipped.
      var objects = GameObject.FindGameObjectsWithTag(tag);
      foreach (var item in objects)
      {
        item.SetActive(false);
      }
    }
  }
}

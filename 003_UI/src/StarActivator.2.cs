/*
 * Sets the Image two levels above this object to the active star sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarActivator : MonoBehaviour {

    [SerializeField] private Sprite activeStar;
  
    public void ActivateStar() {
        var image  = transform.parent.parent.GetComponent<Image>();
        image.sprite = activeStar;
    }
}

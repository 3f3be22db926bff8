/*
 * LiveEventInitializer subclass that adds only an empty public Awake.
 */
using LiveEvents;
using UI;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnlimitedLivesDriver : LiveEventInitializer {		
	public void Awake() {}
}

/*
 * Holds a private Button field and has no other members.
 */
using UnityEngine;
using UnityEngine.UI;
public sealed class SplashPlayButton : MonoBehaviour
{
   Button button;
}

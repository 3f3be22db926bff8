/*
 * Base for the selection tools, giving each one the EditorSelection it acts on, assigned in the
 * Unity inspector.
 */
using UnityEngine;

namespace LevelEditor.Selection
{
  public abstract class SelectionManipulator : MonoBehaviour
  {
    [SerializeField] protected EditorSelection selection;
  }
}

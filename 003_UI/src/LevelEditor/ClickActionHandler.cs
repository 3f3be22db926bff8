/*
 * Receives the level display's drag and click events and forwards each gesture to one of two
 * processors. It gives the processors itself as the ClickContext, through which they reach the
 * manipulator, menu, container, selection and transform. Holding Command picks the selection
 * processor; otherwise the default one is used. A drag keeps the processor chosen at its start
 * until it ends, even if Command changes midway.
 */
using LevelEditor;
using LevelEditor.Selection;
using UnityEngine;
using UnityEngine.EventSystems;
using LevelEditor.Menu;
using Model;

namespace LevelEditor {
  /// <summary>
  /// Handles all click action from the level editor screen.
  /// </summary>
  public class ClickActionHandler : MonoBehaviour, ActionProcessor, ClickContext,
    IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler {
    [SerializeField]
    private LevelManipulator manipulator;
    [SerializeField]
    private RectTransform bubbleContainer;
    [SerializeField]
    private BubbleActionMenu contextMenu;
    [SerializeField]
    private EditorSelection selection;
    [SerializeField]
    private RectTransform selectionBox;

    private RectTransform rectTransform;
    /// <summary>
    /// Created once in Start and reused for every gesture, so each processor keeps its own state
    /// between events.
    /// </summary>
    private ActionProcessor defaultProcessor;
    private ActionProcessor selectionProcessor;
    private ActionProcessor currentProcessor;

    /// <summary>
    /// Gets the instance of the LevelManipulator instance.
    /// </summary>
    public LevelManipulator Manipulator {
      get { return this.manipulator; }
    }

    /// <summary>
    /// Gets the instance of the BubbleActionMenu.
    /// </summary>
    /// <value>The menu.</value>
    public BubbleActionMenu Menu {
      get { return this.contextMenu; }
    }

    /// <summary>
    /// Gets the container of the bubbles.
    /// </summary>
    public RectTransform Container {
      get { return this.bubbleContainer; }
    }

    /// <summary>
    /// Gets the RectTransform of the level display instance.
    /// </summary>
    public RectTransform Transform {
      get { return this.rectTransform; }
    }

    public EditorSelection Selection {
      get { return this.selection; }
    }

    /// <summary>
    /// Both processors are created here, so events arriving before Start would find them null.
    /// </summary>
    protected void Start() {
      this.rectTransform = GetComponent<RectTransform>();
      this.defaultProcessor = new DefaultActionProcessor(this);
      this.selectionProcessor = new SelectionActionProcessor(this, selectionBox);
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
      currentProcessor = GetApplicableProcessor();
      currentProcessor.OnBeginDrag(eventData);
    }

    void IDragHandler.OnDrag(PointerEventData eventData) {
      if (currentProcessor != null) {
        currentProcessor.OnDrag(eventData);
      }
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
      if (currentProcessor != null) {
        currentProcessor.OnEndDrag(eventData);
        // Clearing it ends the gesture, so later clicks are dispatched again.
        currentProcessor = null;
      }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
      // Clicks are ignored while a drag is in progress; otherwise the processor is chosen afresh
      // for each click.
      if (currentProcessor == null) {
        GetApplicableProcessor().OnPointerClick(eventData);
      }
    }

    private ActionProcessor GetApplicableProcessor() {
      bool isSelecting = UnityEngine.Input.GetKey(KeyCode.LeftCommand) || UnityEngine.Input.GetKey(KeyCode.RightCommand);
      return isSelecting ? selectionProcessor : defaultProcessor;
    }
  }
}

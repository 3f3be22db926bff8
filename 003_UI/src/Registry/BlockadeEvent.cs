/*
 * Empty event types that signal a system being blocked or unblocked, in pairs: popups, popup
 * input, scene change, input, reactions, boss actions, camera pan, end of round and shot
 * modifiers. They carry no data, so the type alone is the signal.
 */
namespace Registry {
  public static class BlockadeEvent {
    public sealed class PopupsBlocked : GameEvent {}

    public sealed class PopupsUnblocked : GameEvent {}

    public sealed class PopupInputBlocked : GameEvent {}

    public sealed class PopupInputUnblocked : GameEvent {}

    public sealed class SceneChangeBlocked : GameEvent {}

    public sealed class SceneChangeUnblocked : GameEvent {}

    public sealed class InputBlocked : GameEvent {}

    public sealed class InputUnblocked : GameEvent {}

    public sealed class ReactionsBlocked : GameEvent {}

    public sealed class ReactionsUnblocked : GameEvent {}

    public sealed class BossActionsBlocked : GameEvent {}

    public sealed class BossActionsUnblocked : GameEvent {}

    public sealed class CameraPanBlocked : GameEvent {}

    public sealed class CameraPanUnblocked : GameEvent {}

    public sealed class EndOfRoundBlocked : GameEvent {}

    public sealed class EndOfRoundUnblocked : GameEvent {}

    /// <summary>
    /// This pair marks the turn as active or inactive rather than blocked.
    /// </summary>
    public sealed class TurnActive : GameEvent {}

    public sealed class TurnInactive : GameEvent {}

    public sealed class ShotModifiersBlocked : GameEvent {}

    public sealed class ShotModifiersUnblocked : GameEvent {}
  }
}

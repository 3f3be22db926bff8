/*
 * Marker event without data, handled through the event service by its type alone.
 */
using Service;

namespace Booster {
    public class BoosterToggledEvent : GameEvent { }
}

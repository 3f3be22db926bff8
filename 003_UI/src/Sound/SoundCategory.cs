/*
 * Sorts sounds into eight categories; General, value 0, is the default for an unset field.
 */
namespace Sound
{
  public enum SoundCategory
  {
    General,
    Music,
    Game,
    Obstacle,
    Goal,
    Powerup,
    UI,
    VO,
  }
}

using Sound;

namespace Service
{
    /// <summary>
    /// Plays sound effects and music, honouring the player's music and effects switches.
    /// </summary>
    public interface SoundService : SharedService
    {
        void PlaySound(SoundDefinition definition);

        void StopMusic();

        void PauseMusic();

        void UnPauseMusic();
    }
}

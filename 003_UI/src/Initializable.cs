/// <summary>
/// Initializable interface for the clean dependency state.
/// (This might not be as clean as we would hope)
/// </summary>
public interface Initializable
{
    /// <summary>
    /// PreInitialize is called once per argument.
    /// </summary>
    void PreInitialize();

    /// <summary>
    /// Initialize is called once per service instance call.
    /// *Everything in PreInitialize has been called first*
    /// </summary>
    void Initialize();

    /// <summary>
    /// PostInitialize is called once all files have been initialized.
    /// (This is heavily dependent linked events)
    /// (As a note: Use this as a post event caller)
    /// </summary>
    void PostInitialize();
}

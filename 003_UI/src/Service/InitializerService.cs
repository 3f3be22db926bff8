/*
 * Registers an Initializable together with the Initializables it depends on.
 */
namespace Service
{
    public interface InitializerService : SharedService
    {
        void Register(Initializable target, params Initializable[] dependencies);
    }
}

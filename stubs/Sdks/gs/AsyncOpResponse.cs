// Stand-in for the game's backend client (gs): the outcome of an asynchronous server operation.
namespace gs.data
{
    public class AsyncOpResponse
    {
        public bool ok;
        public object result;

        public AsyncOpResponse(bool ok, object result)
        {
            this.ok = ok;
            this.result = result;
        }
    }
}

// Stand-in for the game's backend client (gs): an error answer from the server.
namespace gs
{
    public class APIError
    {
        public readonly string code;
        public readonly string message;

        public APIError(string code, string message)
        {
            this.code = code;
            this.message = message;
        }

        public override string ToString()
        {
            return "APIError(" + this.code + "): " + this.message;
        }
    }
}

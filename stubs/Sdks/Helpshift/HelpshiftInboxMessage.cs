// Stand-in for the Helpshift SDK's in-app inbox message record.
namespace Helpshift
{
    public class HelpshiftInboxMessage
    {
        public string Identifier { get; set; }

        public string Title { get; set; }
    }
}

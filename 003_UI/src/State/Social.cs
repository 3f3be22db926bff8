/*
 * Keeps, per friend, the Unix time of the last gift and of the last request sent, in two
 * dictionaries inside the "social" section; a send is allowed when there is no entry or its time
 * is not today.
 */
using System.Collections.Generic;
using Util;

namespace State
{
    /// <summary>
    /// When the player last sent each friend a gift or a request; one of each a friend a day.
    /// </summary>
    public sealed class Social : StateHandler
    {
        private const string GIFTS_SENT = "giftsSent";
        private const string REQUESTS_SENT = "requestsSent";

        public override string Key
        {
            get { return "social"; }
        }

        public bool CanSendGift(string friendID)
        {
            return CanSend(GIFTS_SENT, friendID);
        }

        public bool CanSendRequest(string friendID)
        {
            return CanSend(REQUESTS_SENT, friendID);
        }

        public void RecordSendGifts(IEnumerable<string> friendIDs)
        {
            Record(GIFTS_SENT, friendIDs);
        }

        public void RecordSendRequests(IEnumerable<string> friendIDs)
        {
            Record(REQUESTS_SENT, friendIDs);
        }

        private bool CanSend(string containerKey, string friendID)
        {
            object sentAt;
            // Reading also creates the empty container, and the stored time may come back as
            // another numeric type, hence the conversion.
            return !GetOrCreateStateContainer(containerKey).TryGetValue(friendID, out sentAt)
                || !DateTimeUtil.IsToday(System.Convert.ToInt64(sentAt));
        }

        private void Record(string containerKey, IEnumerable<string> friendIDs)
        {
            // Writes the dictionary directly instead of through SetValue, so one notification
            // covers the whole batch, even an empty one; a repeated ID just gets the same time.
            var sent = GetOrCreateStateContainer(containerKey);
            long now = DateTimeUtil.GetUnixTime();
            foreach (string friendID in friendIDs)
            {
                sent[friendID] = now;
            }
            NotifyListenersCallback(this);
        }
    }
}

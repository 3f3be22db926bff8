/*
 * Shared service wrapper that shows the Helpshift FAQs.
 */
using UnityEngine;

using Helpshift;

namespace Service
{
    public interface HelpshiftService : SharedService
    {
        void ShowFaqs();
    }
}

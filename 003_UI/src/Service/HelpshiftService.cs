using UnityEngine;

using Helpshift;
using MiniJSON;
using Utility;

namespace Service
{
    public interface HelpshiftService : SharedService
    {
        /// <summary>
        /// The single operation this service exposes.
        /// </summary>
        void ShowFaqs();
    }
}

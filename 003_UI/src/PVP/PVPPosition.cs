/*
 * Shows a user's ordinal rank, optional rank styling and an optional portrait. With
 * defaultToPlayer set, it shows the enrolled player on Start, deferring to GroupAssignedEvent if
 * the PVP service is not yet enabled. Otherwise another component, such as PVPMapIcons, calls
 * Initialize with a user.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PVP
{
    public class PVPPosition : PVPEntryStyler
    {
        [SerializeField]
        private bool defaultToPlayer;

        [SerializeField]
        private Text ordinalText;

        [SerializeField]
        private Image portrait;

        public void Start()
        {
            if (this.defaultToPlayer)
            {
                if (GlobalState.PVPService.Enabled)
                {
                    this.Initialize(GlobalState.PVPService.User);
                }
                else
                {
                    GlobalState.EventService.AddEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
                }
            }
        }

        private void OnGroupAssigned()
        {
            GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
            this.Initialize(GlobalState.PVPService.User);
        }

        public void Initialize(User user)
        {
            this.ordinalText.text = user.OrdinalPosition;

            // Style runs only when the inherited animator is assigned, and the sprite is set only
            // when portrait is assigned. user.Position is passed as the rank without adjustment.
            if (this.animator != null)
            {
                this.Style(user.Position, false);
            }

            if (this.portrait != null)
            {
                this.portrait.sprite = GlobalState.PVPService.GetPVPPortrait(user);
            }
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
        }
    }
}

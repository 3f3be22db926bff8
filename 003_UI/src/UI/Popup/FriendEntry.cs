using Social;
using Service;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
	/// <summary>
	/// A friend entry is the base class for various friend popups
	/// </summary>
	public abstract class FriendEntry : MonoBehaviour
	{
		/// <summary>
		/// The FB ID for this friend
		/// </summary>
		public string FriendID { get; private set; }

		[SerializeField] protected Image profilePicture;
		[SerializeField] protected Text nameText;

		[SerializeField] protected Sprite defaultProfilePic;

		/// <summary>
		/// Setup a friend entry
		/// </summary>
		/// <param name="friendData">The friend data to setup</param>
		public virtual void Setup(FriendData friendData)
		{
			nameText.text = friendData.Name;

			SetPicture(friendData.ID, friendData.Image);
		}
		
		/// <summary>
		/// Sets the image for this friend entry
		/// </summary>
		/// <param name="friendID">The friend's FB ID</param>
		/// <param name="fbPic">the friend's texture from FB</param>
		protected void SetPicture(string friendID, Texture fbPic)
		{
			// A friend without a downloaded picture gets the default sprite.
			if(fbPic == null)
			{
				profilePicture.sprite = defaultProfilePic;
			}
			else
			{
				Rect picRect = new Rect(0, 0, fbPic.width, fbPic.height);
				// The whole texture becomes the sprite, with its pivot at the center; this cast
				// assumes a Texture2D.
				profilePicture.sprite = Sprite.Create((Texture2D)fbPic, picRect, new Vector2(0.5f, 0.5f), 100);
			}

			FriendID = friendID;
		}
	}
}

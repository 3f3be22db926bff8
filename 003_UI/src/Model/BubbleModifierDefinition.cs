/*
 * Asset-backed bubble modifier whose type, sprite and editor category come from serialized fields
 * set in the inspector; only the data string can be changed at runtime.
 */
using LevelEditor;
using UnityEngine;
namespace Model
{
	public sealed class BubbleModifierDefinition : ScriptableObject, BubbleModifierInfo
	{
		[SerializeField]
		private BubbleModifierType type;

		[SerializeField]
		private string data;

		[SerializeField]
		private Sprite sprite;

		[SerializeField]
		private EditorSecondaryCategory categoryType;

		public BubbleModifierType Type
		{
			get
			{
				return type;
			}
		}

		public string Data
		{
			get
			{
				return data;
			}
			// The data string is the one value code can change here; the other three come only
			// from the serialized asset.
			set
			{
				data = value;
			}
		}

		public Sprite Sprite
		{
			get
			{
				return sprite;
			}
		}

		public EditorSecondaryCategory Category
		{
			get
			{
				return categoryType;
			}
		}
	}
}

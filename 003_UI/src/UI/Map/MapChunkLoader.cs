/*
 * Shows the map chunk for one world. Start takes the world from the scene service, or derives it
 * from the map level when WorldID is 0. It then waits for the MapChunkFactory callback before
 * loading the chunk and setting the arrows. Load parents the chunk and caldevan to the container
 * for the current orientation, then dispatches LoadMapChunksEvent.
 */
using UnityEngine;

namespace UI.Map
{
	public class MapChunkLoader : MonoBehaviour
	{
		[SerializeField] private GameObject nextWorldArrow;
		[SerializeField] private GameObject previousWorldArrow;
		
		[SerializeField] private RectTransform vertical;
		[SerializeField] private RectTransform horizontal;
		
		[SerializeField] private GameObject caldevan;

		public int WorldID { get; private set; }

		private MapChunkFactory mapChunkFactory;
		private GameObject mapChunk;

		private bool hasSnapped = false;

		private bool isVertical = false;

		/// <summary>
		/// Picks the parent for newly loaded chunks. VerticalMapEvent only switches this flag, so
		/// an already loaded chunk stays where it is.
		/// </summary>
		private RectTransform Container
		{
			get { return isVertical? vertical : horizontal; }
		}
		
		/// <summary>
		/// A level of 0 is treated as level 1, so it always maps to world 1.
		/// </summary>
		public static int WorldIDForLevel(int levelNumber)
		{
			if (levelNumber == 0)
			{
				levelNumber = 1;
			}
		
			return MapUtil.WorldForLevel(levelNumber);
		}
		
		protected void Start()
		{
			GlobalState.EventService.AddEventHandler<VerticalMapEvent>(() =>
			{
				this.isVertical = true;
			});
			
			GlobalState.EventService.AddEventHandler<SnapMapToLocationEvent>(this.OnSnapMapEvent);
			
			var sceneService = GlobalState.SceneService;
			
			var worldID = sceneService.WorldID == 0 ? WorldIDForLevel(sceneService.MapLevel) : sceneService.WorldID;
			

			MapChunkFactory.GetFactory((MapChunkFactory factory) =>
			{
				this.mapChunkFactory = factory;
				this.Load(worldID);
				this.UpdateNavigationArrows(worldID);
			});
		}

		private void Load(int worldID)
		{
			// Does nothing while a chunk exists; Unload must clear mapChunk before another world
			// can load.
			if (this.mapChunk == null) {
				this.WorldID = worldID;
				this.mapChunk = this.mapChunkFactory.CreateByType(worldID);
				this.mapChunk.transform.SetParent(this.Container);
				this.mapChunk.transform.localPosition = Vector3.zero;
				this.mapChunk.transform.localScale = Vector3.one;
				// caldevan is moved into the same container as the chunk, so it follows the current
				// orientation.
				caldevan.transform.SetParent(Container);
				GlobalState.EventService.Dispatch(new LoadMapChunksEvent());
			}
		}

		private void Unload()
		{
			if (mapChunk != null) {
				Destroy(this.mapChunk);
				this.mapChunk = null;
			}
		}

		private void UpdateNavigationArrows(int worldID)
		{
		
			// Only world 1 hides the previous arrow.
			this.previousWorldArrow.SetActive(worldID != 1);
			
			// Hides the next arrow unless the user has passed this world's last level. With
			// MaxLevel 40, a maxLevel of 40 hides it; 41 leaves the arrow as it is.
			if(this.mapChunkFactory.GetDefinitionByType(worldID).MaxLevel >= GlobalState.User.maxLevel)
				this.nextWorldArrow.SetActive(false);
		}
		
		private void OnSnapMapEvent(SnapMapToLocationEvent e)
		{
			// A one-shot handler: only the first snap event sets hasSnapped.
			GlobalState.EventService.RemoveEventHandler<SnapMapToLocationEvent>(this.OnSnapMapEvent);
			this.hasSnapped = true;
		
		}
	}
}

/*
 * Tracks which world tiles are revealed on the map, along with radio stations, building icons and
 * player markers, and saves and loads that state. Tiles reach Open only once the local player has
 * the Map skill. Until then their indices wait in cashed, and the HasMapSkill coroutine started by
 * the constructor opens them when the skill appears. When the map grid is not built yet, Open
 * defers the index to loadingMap, which waits frame by frame. Serialize writes opened tiles, radio
 * stations, building uids and an optional local marker, and Deserialize reads them in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
namespace WildMap
{
	public partial class MapController : Singleton<MapController>
	{
		/// <summary>
		/// Set by Init. objects is the same list instance as the creator's tObjects, so adding or
		/// removing icons here changes that list.
		/// </summary>
		IconsCreator creator;
		List<TObject> objects;

        private HashSet<uint> buildingIcons = new HashSet<uint>();
		/// <summary>
		/// opened holds revealed tiles and is saved. cashed holds tiles seen before the Map skill,
		/// waiting for HasMapSkill.
		/// </summary>
		List<Index> opened = new List<Index>();
		List<Index> cashed = new List<Index>();
		public TileOpenedCounter m_tileOpenedCounter = new TileOpenedCounter();
		/// <summary>
		/// Maps a radio station tile to the radius passed to OpenTilesByRadius.
		/// </summary>
		public Dictionary<Index, int> radiostations = new Dictionary<Index, int>();

        private GameObject playerIcon;
        private InfoIcon questTutorialIcon;
        private List<MarkerData> _markers;

		public MapController()
		{
			JobMaker.jobMaker.StartCoroutine(HasMapSkill());
		}
		public void Serialize(BinaryWriter writer)
		{
			writer.Write(opened.Count);
			foreach(var i in opened)
			{
				writer.Write(i.x);
				writer.Write(i.y);
			}
			writer.Write(radiostations.Count);
			foreach(var i in radiostations)
			{
				writer.Write(i.Key.x);
				writer.Write(i.Key.y);
				writer.Write(i.Value);
			}
            var serializableBuildings = GetSerializableIcons();
            writer.Write(serializableBuildings.Length);
            foreach (var building in serializableBuildings)
            writer.Write(building);

            Vector2 pos;
            // Reads Player.local.uid, so a local player must exist when saving.
            var isMarkerExists = TryGetLocalMarker(out pos);
            writer.Write(isMarkerExists);
            if (isMarkerExists)
            {
                writer.Write(pos.x);
                writer.Write(pos.y);
            }
		}
		public void Deserialize(BinaryReader reader, Save.FormatVersion formatVersion)
		{
			Debug.Log("Deserializing map controller");
			// For older formats the tiles still reopen, but radio station and building values are
			// read and discarded so the stream stays aligned.
			var disregardData = formatVersion < Save.FormatVersion.WildMap;
			if(disregardData)
				Debug.Log("Disregarding data, resetting the map");
			var openedCount = reader.ReadInt32();
			Debug.Log("Got tiles count: " + openedCount);
			for(int i = 0; i < openedCount; i++)
			{
				var index = new Index(reader.ReadInt32(), reader.ReadInt32());
				if(!World.current.IsValid(index))
				{
					Debug.LogWarning("Got invalid index: " + index);
					continue;
				}
				Debug.Log("Opened index " + index);
				// Goes through loadingMap, so the tile waits for the map grid and still respects
				// the Map skill check.
				JobMaker.jobMaker.StartCoroutine(loadingMap(index));
			}
			var radiostationsCount = reader.ReadInt32();
			Debug.Log("Got radiostations count: " + radiostationsCount);
			for(int i = 0; i < radiostationsCount; i++)
			{
				var index = new Index(reader.ReadInt32(), reader.ReadInt32());
				var count = reader.ReadInt32();
				if(disregardData)
					continue;
				if(!World.current.IsValid(index))
				{
					Debug.LogWarning("Got invalid index: " + index);
					continue;
				}
				// A duplicate index keeps the first radius read.
				if(radiostations.ContainsKey(index) == false)
				{
					Debug.Log("Got raditiostation " + count + " at index " + index);
					radiostations.Add(index, count);
				}
				else
					Debug.Log("Got duplicate radiostation: " + index);
			}

			// A stream that ends right after the radio stations has no building or marker
			// sections, so loading stops here.
			if(reader.BaseStream.Position == reader.BaseStream.Length)
				return;
            var buildingsCount = reader.ReadInt32();
            Debug.Log("Got buildings count: " + buildingsCount);
            for (int i = 0; i < buildingsCount; i++)
            {
                var uid = reader.ReadUInt32();
                if (disregardData)
                    continue;
                Debug.Log("Got building " + uid);
                AddBuilding(uid);
            }

            // The marker section exists only from the PlayerMarker format on.
            if (formatVersion >= Save.FormatVersion.PlayerMarker)
            {
                var markerExists = reader.ReadBoolean();
                if (markerExists)
                {
                    Debug.Log("Reading marker");
                    var markerPosX = reader.ReadSingle();
                    var markerPosZ = reader.ReadSingle();
                    Debug.LogFormat("Got marker at ({0}, {1})", markerPosX, markerPosZ);
                    // The marker is stored as the local player's. PlaceMarker replaces any earlier
                    // one, and UpdateMarkers later builds its icon.
                    PlaceMarker(new Vector2(markerPosX, markerPosZ), Player.local.uid);
                }
                else Debug.Log("Marker is not present");
            }

			Debug.Log("Map controller deserialized");
		}

		/// <summary>
		/// Needs to run before the icon methods that use creator and objects. It also adds the
		/// MarkerPlacer to the viewport and asks WorldSync for the current markers.
		/// </summary>
		public void Init()
		{
			creator = IconsCreator.instance;
			objects = creator.tObjects;

            var viewport = mapCreator.GetComponentInChildren<MapFocus>().transform.Find("Viewport");
            viewport.GetOrAddComponent<MarkerPlacer>();

            WorldSync.RequestMarkers();

            // Until the tutorial is done, its quest icon marks the home tile once the world stands.
            World.current.OnWorldReady(() =>
            {
                if (!Singleton<QuestSystem>.GetInstance().IsQuestCompleted("Tutorial") && World.current.FindTileById("HomeTutorial").HasValue)
                    CreateTutorialQuestIcon();
            });
		}


		/// <summary>
		/// The opened-tile counter is advanced for every not-yet-opened tile, even without a local
		/// player or the Map skill. Revealing or queueing happens only when a local player exists.
		/// </summary>
		public void OpenTile(Tile tile)
		{
			if(!opened.Contains(tile.index))
			{
				if(Player.local != null)
				{
					if(Player.local.HasSkill("Map"))
					{
						Open(tile.index);
					}
					else if(!cashed.Contains(tile.index))
					{
						cashed.Add(tile.index);
					}
					if(World.current[tile.index].id == "HomeTutorial")
					{
						TutorialHintSystem.Instance.FindHomeStep.Complete();
					}
				}
				IncreaseTileOpened(tile.template.type, tile.id);
			}
		}

		private void Open(Index index)
		{
            // A tile that is already opened, or that has no world entry, is ignored.
            if (opened.Contains(index) || World.current[index] == null)
                return;
			if (mapCreator == null || mapCreator.gameMap == null)
			{
				JobMaker.jobMaker.StartCoroutine(loadingMap(index));
				return;
			}
			// The index is recorded before the tile calls, so a tile whose initialisation throws
			// stays in opened and is not retried. The achievement counter only rises when all
			// three calls succeed.
			opened.Add(index);
			MainAnalytic.TileOpened(World.current[index]);
			try
			{
				mapCreator.gameMap[index.x, index.y].is_Opened = true;
				mapCreator.gameMap[index.x, index.y].InitMapTile();
				mapCreator.gameMap[index.x, index.y].InstTileIcon();
				SteamAchievements.TotalTilesOpened++;
			}
			catch
			{
				Debug.Log("unexpected map index");
			}
		}

		/// <summary>
		/// Similar tiles are grouped by the first two dash-separated parts of their id. For
		/// example, "Radio-3-b" gives "Radio-3", and it is skipped if any recorded id contains that
		/// text. Ids without a dash are never counted. Anomaly and Anomaly2 both count as
		/// anomalies, and other types count nothing.
		/// </summary>
		private void IncreaseTileOpened(TileType type, string tileId)
		{
			var checkStr = tileId.Split('-');

			if (checkStr.Length < 2)
				return;

			var checkString = checkStr[0] + "-" + checkStr[1];

			var isSimilarExist = m_tileOpenedCounter.tilesId.Any(s => s.Contains(checkString));
			if (isSimilarExist)
				return;

			switch (type)
			{
				case TileType.Radiostation:
					m_tileOpenedCounter.radiostations++;
					m_tileOpenedCounter.tilesId.Add(tileId);
					break;
				case TileType.Anomaly:
					m_tileOpenedCounter.anomalies++;
					m_tileOpenedCounter.tilesId.Add(tileId);
					break;
				case TileType.Anomaly2:
					m_tileOpenedCounter.anomalies++;
					m_tileOpenedCounter.tilesId.Add(tileId);
					break;
				case TileType.Warehouse:
					m_tileOpenedCounter.warehouses++;
					m_tileOpenedCounter.tilesId.Add(tileId);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Only opened tiles are recoloured.
		/// </summary>
		public void SetColor(bool isColor)
		{
			foreach(var i in opened)
			{
				mapCreator.gameMap[i.x, i.y].SetColor(isColor);
			}
		}
		/// <summary>
		/// Does nothing without a local player. Without the Map skill, every tile is queued in
		/// cashed instead of revealed.
		/// </summary>
		public void OpenAllTiles()
		{
			
			for(int x = 0; x < World.current.Width; x++)
			{
				for(int y = 0; y < World.current.Height; y++)
				{
					if(Player.local != null)
					{
						
						if(Player.local.HasSkill("Map"))
						{
							Open(new Index(x, y));
						}
						else if(!cashed.Contains(new Index(x, y)))
						{
							cashed.Add(new Index(x, y));
						}
					}
				}
			}
		}

		public void OpenTilesByRadius(Index index, int r)
		{
			// Only the first radius recorded for an index is kept.
			if(!radiostations.ContainsKey(index))
			{
				radiostations.Add(index, r);
			}
			// The upper bounds are exclusive. For example, index (5,5) with r = 2 scans x and y
			// from 3 to 6, and InRange then filters those cells.
			for(int x = Mathf.Max(0, index.x - r); x < Mathf.Min(World.current.Width, index.x + r); x++)
				for(int y = Mathf.Max(0, index.y - r); y < Mathf.Min(World.current.Height, index.y + r); y++)
					if(index.InRange(x, y, r))					
					{
						if(Player.local != null)
						{
							if(Player.local.HasSkill("Map"))
							{
								Open(new Index(x, y));
							}
							else if(!cashed.Contains(new Index(x, y)))
							{
								cashed.Add(new Index(x, y));
							}
						}
					}
		}

		/// <summary>
		/// Each PlayerCharacter except None has an icon named after it. The icon is shown and moved
		/// to the matching player's position and heading, or hidden when no player uses that
		/// character.
		/// </summary>
		public void UpdatePlayerIcons()
		{
			if(creator == null)
				return;

			foreach(PlayerCharacter character in Enum.GetValues(typeof(PlayerCharacter)))
			{
				if(character == PlayerCharacter.None)
					continue;
				var player = Player.Players.Find(p => p.Character == character); 
				var tObj = creator.GetTObjectByName(character.ToString());
				tObj.SetActive(player != null);
				if(player != null)
				{
					tObj.UpdateTransfrom(creator.GetMapPosition(player.transform.position), player.transform.eulerAngles.y);
				}
			}
		}


		public void ClearBuildIcons()
		{
			// Player icons and icons without a map object are kept. Other icons are destroyed when
			// their object name contains no dash.
			for(int i = objects.Count - 1; i > 0; i--)
			{
				var icon = objects[i];
				if(icon is PlayerIcon) 
					continue;
				var go = icon.mapObject;
				if (go == null)
					continue;
				if(objects[i].mapObject.name.Contains("-") == false)
				{
					
					creator.DestroyTObject(objects[i]);
				}
			}
		}

        /// <summary>
        /// Returns a separate array, so callers can iterate it while the set changes.
        /// </summary>
        public uint[] GetSerializableIcons()
        {
            var serializableBuildings = (IEnumerable<uint>) buildingIcons;

            return serializableBuildings.ToArray();
        }

        public void AddBuildings(uint[] uids)
        {
            foreach (var building in uids)
                AddBuilding(building);
        }

        /// <summary>
        /// The set ignores a uid that is already present.
        /// </summary>
        public void AddBuilding(uint uid)
        {
            if (buildingIcons.Add(uid))
                Debug.Log("Added new building icon: " + uid);
        }

        public void RemoveBuilding(uint uid)
        {
            if (buildingIcons.Remove(uid))
                Debug.Log("Removed existing building icon: " + uid);
        }

        /// <summary>
        /// Drops uids that have no ObjectData or no sprite. Uids that already have an InfoIcon are
        /// skipped, and the rest get a new icon at the building's map position and the current
        /// scale.
        /// </summary>
        public void UpdateBuildingIcons()
        {
            var removalList = new HashSet<uint>();

            foreach (var building in buildingIcons)
            {
                var data = ObjectData.Get(building);
                if (data == null)
                {
                    Debug.Log("Removing building icon with invalid data: " + building);
                    removalList.Add(building);
                    continue;
                }

                if (objects.Exists(x => (x as InfoIcon).objectUid == data.uid))
                    continue;

                var sprite = Singleton<MapSpritesData>.GetInstance().buildIconsSprite(data.id);
                if (!sprite)
                {
                    Debug.Log("Removing building icon with invalid icon: " + building);
                    removalList.Add(building);
                    continue;
                }

                var iconInfo = new InfoIcon(
                    text:            LocalizationSystem.GetInstance().GetText("Building:" + data.id),
                    position:        creator.GetMapPosition(data.position),
                    parent:          creator.iconsContainer.transform,
                    icon:            sprite
                ) {
                    objectUid = data.uid
                };

                iconInfo.mapObject.transform.localScale = MapCreator.instance.MapFocus.IconsScale;
                objects.Add(iconInfo);
            }

            // Removals are collected first because removing from a HashSet during its own foreach
            // would throw.
            foreach (var building in removalList)
                buildingIcons.Remove(building);
        }
	    
        /// <summary>
        /// When the map zoom has changed the icon scale, the icon is rebuilt. The new icon appears
        /// only after the creation coroutine runs.
        /// </summary>
        public void RescaleTutorialIcon()
        {
            if (questTutorialIcon == null || questTutorialIcon.mapObject == null)
                return;
            if (questTutorialIcon.mapObject.transform.localScale != MapCreator.instance.MapFocus.IconsScale)
            {
                DestroyTutorialQuestIcon();
                CreateTutorialQuestIcon();
            }
        }

        public void DestroyTutorialQuestIcon()
        {
            if (questTutorialIcon != null)
                UnityEngine.Object.Destroy(questTutorialIcon.mapObject);
            questTutorialIcon = null;
        }

        /// <summary>
        /// Moves existing building icons to their buildings' current positions.
        /// </summary>
        public void UpdateBuildIconsPositions()
        {
            if (objects == null)
                return;
            foreach (var building in buildingIcons)
            {
                var obj = objects.Find(x => building == (x as InfoIcon).objectUid);
                if (obj != null)
                    obj.mapObject.transform.localPosition = (Vector3)creator.GetMapPosition(ObjectData.Get(building).position);
            }
        }
	    
        /// <summary>
        /// Polls once per end of frame until MapCreator and its grid exist.
        /// </summary>
        IEnumerator waitingMap()
		{
			while(mapCreator == null || mapCreator.gameMap == null)
			{
				yield return YieldContainer.EndOfFrame;
			}			
		}

		IEnumerator loadingMap(Index index)
		{
			yield return waitingMap();
			
			if(Player.local != null)
			{
				if(Player.local.HasSkill("Map"))
				{
					Open(index);
				}
				else if(!cashed.Contains(index))
				{
					cashed.Add(index);
				}
			}
		}
		/// <summary>
		/// Checks every half second for a local player with the Map skill, then opens every queued
		/// index once.
		/// </summary>
		IEnumerator HasMapSkill()
		{
			while(true)
			{
				if(Player.local == null || !Player.local.HasSkill("Map"))
				{
					yield return YieldContainer.Get(0.5f);
					continue;
				}
				else
					break;
			}
			foreach(var i in cashed)
				Open(i);
			
		}

        IEnumerator CreateTutorialQuestIconCoroutine()
        {
            var icon = MapSpritesData.GetInstance().questIconSprite;
            if (icon == null)
                yield break;

            // Waits in 0.1 second steps for Init to set creator. No icon is made when the sprite
            // is missing.
            while (this.creator == null)
                yield return YieldContainer.Get(0.1f);

            questTutorialIcon = new InfoIcon(
                text: "Quest:Tutorial_title".T(),
                position: this.creator.GetMapPosition(World.current.HomeTutorialTilePosition),
                parent: this.creator.iconsContainer.transform,
                icon: icon
            );

            questTutorialIcon.mapObject.transform.localScale = MapCreator.instance.MapFocus.IconsScale;
        }

        public void CreateTutorialQuestIcon()
        {
            JobMaker.jobMaker.StartCoroutine(CreateTutorialQuestIconCoroutine());
        }

        public bool isMapOpen;



        #region MarkerPlacement

        /// <summary>
        /// Created on first use.
        /// </summary>
        List<MarkerData> markers { get { return _markers ?? (_markers = new List<MarkerData>()); } }

        MapCreator mapCreator { get { return MapCreator.instance; } }
        Sprite[] markerSprites { get { return mapCreator.MarkerSprites; } }

        /// <summary>
        /// Each owner has at most one marker, because any older marker for the same owner is
        /// deleted first.
        /// </summary>
        public void PlaceMarker(Vector2 pos, uint ownerUid)
        {
            DeleteMarker(ownerUid);
            markers.Add(new MarkerData
            {
                ownerUid = ownerUid,
                position = pos
            });
        }

        /// <summary>
        /// Moves the last marker into slot i and shrinks the list. Order is not kept, but nothing
        /// shifts.
        /// </summary>
        void DestroyMarkerByIndex(int i)
        {
            var data = markers[i];
            if (data.mapIcon != null) 
                GameObject.Destroy(markers[i].mapIcon.mapObject);
            markers[i] = markers[markers.Count - 1];
            markers.RemoveAt(markers.Count - 1);
        }

        void CreateMarkerIcon(ref MarkerData markerData)
        {
            var uid = markerData.ownerUid;
            var player = Player.Players.First(x => x.uid == uid);
            // Character value 1 takes sprite 0. First throws when no player has the uid, which
            // UpdateMarkers checks before calling.
            var sprite = markerSprites[(int)player.Character - 1];
            markerData.mapIcon = new InfoIcon(player.id, markerData.position, creator.iconsContainer.transform, sprite);
            var marker = markerData.mapIcon.mapObject.AddComponent<MarkerButton>();
            marker.OwnerUid = markerData.ownerUid;
        } 

        public void DeleteMarker(uint ownerUid)
        {
            var index = markers.FindIndex(x => x.ownerUid == ownerUid);
            if (index != -1)
                DestroyMarkerByIndex(index);
        }

        /// <summary>
        /// Drops markers whose owner has left and builds icons that are missing. It only advances i
        /// for kept markers, because a removal moves the last marker into slot i.
        /// </summary>
        public void UpdateMarkers()
        {
            var i = 0;
            while (i < markers.Count)
            {
                var marker = markers[i];
                var player = Player.Players.Find(x => x.uid == marker.ownerUid);
                if (player == null)
                {
                    DestroyMarkerByIndex(i);
                    continue;
                }

                if (marker.mapIcon == null)
                {
                    CreateMarkerIcon(ref marker);
                    // The icon is built on a local copy, so the result is stored back into the
                    // list.
                    markers[i] = marker;
                }
                
                marker.mapIcon.mapObject.transform.localScale = MapCreator.instance.MapFocus.IconsScale;
                i++;
            }
        }

        /// <summary>
        /// Needs Player.local to be set. Returns the zero vector and false when there is no local
        /// marker.
        /// </summary>
        public bool TryGetLocalMarker(out Vector2 pos)
        {
            var index = markers.FindIndex(x => x.ownerUid == Player.local.uid);
            if (index != -1)
            {
                pos = markers[index].position;
                return true;
            }

            pos = Vector2.zero;
            return false;
        }
        #endregion
	}
}

/*
 * Builds a game stage. SetStage runs as a coroutine: it pauses time, shows the game view and a
 * loading popup, and empties or creates the category containers under the GameRoot object. It then
 * reads a JSON map from Resources into GSE_MainClass and instantiates the plane, player, object
 * and mission object prefabs listed there. Spawning is spread over frames, with a batch size that
 * adapts to frame time, and the positions of tiles named Ground are collected along the way. After
 * all lists are spawned, those tile positions drive a pass that places decoration prefabs around
 * the tiles, and only then is the view finished and the loading popup hidden. Start removes the
 * children under this component's object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameScene : MonoBehaviour
{
	/// <summary>
	/// Set by SetStage from UIManager.Show and used after loading to call SetChild2.
	/// </summary>
	private GameView _view;

	// Start is called once before the first execution of Update after the MonoBehaviour is created
	void Start()
	{
		// Walks children from the last index down, so removing one does not shift the indices
		// still to be visited.
		for (int i = transform.childCount - 1; i >= 0; i--)
			DestroyImmediate(transform.GetChild(i).gameObject);
	}

	// Update is called once per frame
	void Update()
	{
		
	}

	public static string GetScenePath()
	{
		return "Scene/Game";
	}
	
	/// <summary>
	/// Nothing runs until the returned enumerator is driven, for example by StartCoroutine. Caller
	/// option entries are merged with gameMode and stageNumber and passed to the GameView.
	/// </summary>
	public IEnumerator SetStage(GameMode gm, int stageNumber, Dictionary<string, object> option = null)
	{
		// frameCount counts items spawned since the last yield, and updateFrameCount is the
		// threshold. Both are shared by all four spawn loops, so batching carries over from one
		// list to the next. With threshold 1, the checks 0>1 and 1>1 fail and 2>1 passes, so the
		// first yield comes after the third item; a batch is the threshold plus two items.
		int frameCount = 0;
		int updateFrameCount = 1;

		Time.timeScale   = 0; //로딩 중일 때 게임 멈춤(마우스 커서가 바로 생겨서 거슬림)
		
		UIManager.Instance.Cleanse();

		Dictionary<string, object> dic;
		// Copying into a new dictionary keeps the caller's option untouched by the two Add calls.
		// Add throws ArgumentException if option already has a gameMode or stageNumber key.
		if (option != null)
			dic = new Dictionary<string, object>(option);
		else
			dic = new Dictionary<string, object>();
			
		dic.Add("gameMode", gm);
		dic.Add("stageNumber", stageNumber);
		_view = UIManager.Instance.Show<GameView>(dic);
		
		LoadingPopup loadingPopup = UIManager.Instance.Show<LoadingPopup>();
		
		GameObject root = null;
		root = GameObject.Find("GameRoot");
		
		// Without a GameRoot the coroutine ends here, before SetChild2 runs and before the loading
		// popup is hidden.
		if (root == null)
		{
			Debug.Log("Cannot Find GameRoot!");
			yield break;
		}
		else
		{
			// Each name is both the child node under GameRoot that receives spawned prefabs and
			// the folder name under Prefabs/Ingame.
			List<string> categoryList = new List<string>();
			categoryList.Add("Object");
			categoryList.Add("Plane");
			categoryList.Add("Player");
			categoryList.Add("MissionObject");
			categoryList.Add("Deco");
			
			for (int i = 0; i < categoryList.Count; i++)
			{
				var category = root.transform.Find(categoryList[i]);
				if (category != null)
				{
					// This loop ends only because DestroyImmediate detaches the child at once. A
					// deferred Destroy would leave childCount unchanged, and index 0 would stay
					// the same child.
					while (category.childCount > 0)
						DestroyImmediate(category.GetChild(0).gameObject);
				}
				else
				{
					// Missing containers are created so that root.transform.Find(category) in the
					// spawn loops returns a parent for Instantiate.
					var newGo = new GameObject();
					newGo.transform.SetParent(root.transform, false);
					newGo.name = categoryList[i];
				}
			}

			Vector3 editorPivot = new Vector3(0, 0, 0) * 30;
			GSE_MainClass dataClass = null;
			
			string resPath = string.Empty;
			// GM_STAGE with stage 7 gives Json/mapData/7, and GM_CHALLENGE gives
			// Json/mapData/challenge. GM_MULTI is set by this check and then overwritten by the
			// later one, so stage 3 gives Json/mapData/M03 with a zero-padded two-digit number.
			if (gm == GameMode.GM_STAGE || gm == GameMode.GM_MULTI)
				resPath = "Json/mapData/" + stageNumber;
			
			if (gm == GameMode.GM_CHALLENGE)
				resPath = "Json/mapData/challenge";
			
			if (gm == GameMode.GM_MULTI)
				resPath = "Json/mapData/M" + stageNumber.ToString("00");

			TextAsset mapAsset = Resources.Load<TextAsset>(resPath);
			var json = mapAsset.text;

			if (!string.IsNullOrEmpty(json))
			{
				// Collects the truncated world positions of Ground tiles. The decoration pass
				// compares them by exact Vector3Int equality on a 30-unit grid.
				List<Vector3Int> placeList = new List<Vector3Int>();
				
				dataClass = JsonUtility.FromJson<GSE_MainClass>(json);
				
				for (int i = 0; i < dataClass.InGamePlane.Count; i++)
				{
					GSE_SubClass entry = dataClass.InGamePlane[i];
					
					string objCategory = "Plane";
					string obName = entry.Name;
					// The prefab name is the text before the first space, so "Ground 2" loads
					// Prefabs/Ingame/Plane/Ground while the instance keeps the full name.
					string trueName = entry.Name.Split(' ')[0];
					
					var go = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + objCategory + "/" + trueName), root.transform.Find(objCategory));
					go.name = obName;
					
					// Transform holds nine integers in tenths: indices 0-2 are position, 3-5 Euler
					// angles and 6-8 scale, so 150 becomes 15 and a scale entry of 10 becomes 1.
					go.transform.localPosition = new Vector3(entry.Transform[0], entry.Transform[1], entry.Transform[2]) / 10;
					go.transform.localPosition += editorPivot;
					go.transform.localEulerAngles = new Vector3(entry.Transform[3], entry.Transform[4], entry.Transform[5]) / 10;
					go.transform.localScale = new Vector3(entry.Transform[6], entry.Transform[7], entry.Transform[8])/ 10;

					if (trueName == "Ground")
					{
						// Uses the world position, after the parent transform applies, and the int
						// cast truncates toward zero, so 29.9 becomes 29 and no longer lands on
						// the 30-unit grid used below.
						placeList.Add
							(
								new Vector3Int
									(
										(int)go.transform.position.x,
										(int)go.transform.position.y,
										(int)go.transform.position.z
									)
							);
					}
					
					if (go.GetComponent<CartObject>() != null)
					{
						// Option entries 0, 1 and 2 are tenths written to _moveVelo, _waitTime and
						// _distance, so 25 becomes 2.5. An object carrying this component needs at
						// least three Option entries.
						go.GetComponent<CartObject>()._moveVelo = entry.Option[0] / 10f;
						go.GetComponent<CartObject>()._waitTime = entry.Option[1] / 10f;
						go.GetComponent<CartObject>()._distance = entry.Option[2] / 10f;
					}
					
					if (go.GetComponent<PatrolCarObject>() != null)
					{
						go.GetComponent<PatrolCarObject>()._moveVelo = entry.Option[0] / 10f;
						go.GetComponent<PatrolCarObject>()._waitTime = entry.Option[1] / 10f;
						go.GetComponent<PatrolCarObject>()._distance = entry.Option[2] / 10f;
					}

					// Yields one frame once the batch is full. If the last frame took longer than
					// 1/60 s of real time, the batch shrinks by one but never below 1; otherwise
					// it grows by one. Unscaled time is read because timeScale is zero during
					// loading.
					if (frameCount++ > updateFrameCount)
					{
						frameCount = 0;
						if (Time.unscaledDeltaTime > 1f / 60f)
							updateFrameCount = Mathf.Max(1, updateFrameCount - 1);
						else
							updateFrameCount += 1;
						yield return null;
					}
				}
				
				// Same steps as the plane loop into the Player container, without collecting
				// Ground positions.
				for (int i = 0; i < dataClass.InGamePlayer.Count; i++)
				{
					GSE_SubClass entry = dataClass.InGamePlayer[i];
					
					string objCategory = "Player";
					string obName = entry.Name;
					string trueName = entry.Name.Split(' ')[0];
					
					var go = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + objCategory + "/" + trueName), root.transform.Find(objCategory));
					go.name = obName;
					
					go.transform.localPosition = new Vector3(entry.Transform[0], entry.Transform[1], entry.Transform[2]) / 10;
					go.transform.localPosition += editorPivot;
					go.transform.localEulerAngles = new Vector3(entry.Transform[3], entry.Transform[4], entry.Transform[5]) / 10;
					go.transform.localScale = new Vector3(entry.Transform[6], entry.Transform[7], entry.Transform[8])/ 10;
					
					if (go.GetComponent<CartObject>() != null)
					{
						go.GetComponent<CartObject>()._moveVelo = entry.Option[0] / 10f;
						go.GetComponent<CartObject>()._waitTime = entry.Option[1] / 10f;
						go.GetComponent<CartObject>()._distance = entry.Option[2] / 10f;
					}
					
					if (go.GetComponent<PatrolCarObject>() != null)
					{
						go.GetComponent<PatrolCarObject>()._moveVelo = entry.Option[0] / 10f;
						go.GetComponent<PatrolCarObject>()._waitTime = entry.Option[1] / 10f;
						go.GetComponent<PatrolCarObject>()._distance = entry.Option[2] / 10f;
					}

					if (frameCount++ > updateFrameCount)
					{
						frameCount = 0;
						if (Time.unscaledDeltaTime > 1f / 60f)
							updateFrameCount = Mathf.Max(1, updateFrameCount - 1);
						else
							updateFrameCount += 1;
						yield return null;
					}
				}
				
				// The coin index counts only coins, in their order within InGameObject, so the
				// first coin gets 0 and the second 1 whatever lies between them. Reordering coins
				// in the JSON changes which stored index each instance maps to.
				int coinIndexCount = 0;
				for (int i = 0; i < dataClass.InGameObject.Count; i++)
				{
					GSE_SubClass entry = dataClass.InGameObject[i];
					
					string objCategory = "Object";
					string obName = entry.Name;
					string trueName = entry.Name.Split(' ')[0];
					
					var go = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + objCategory + "/" + trueName), root.transform.Find(objCategory));
					go.name = obName;
					
					go.transform.localPosition = new Vector3(entry.Transform[0], entry.Transform[1], entry.Transform[2]) / 10;
					go.transform.localPosition += editorPivot;
					go.transform.localEulerAngles = new Vector3(entry.Transform[3], entry.Transform[4], entry.Transform[5]) / 10;
					go.transform.localScale = new Vector3(entry.Transform[6], entry.Transform[7], entry.Transform[8])/ 10;
					
					//아이템 세팅
					if (go.GetComponent<ItemObject>() != null)
					{
						var comp = go.GetComponent<ItemObject>();
						
						switch (go.GetComponent<ItemObject>().type)
						{
							case ItemType.Coin:
								comp.itemIndex = coinIndexCount;
								coinIndexCount++;
								// The coin stays active only when GetStageCoinIsRemain returns
								// true for this stage number and coin index.
								comp.gameObject.SetActive(MainManager.Instance.GetStageCoinIsRemain(stageNumber, comp.itemIndex));
								break;
						}
					}
					
					if (go.GetComponent<CartObject>() != null)
					{
						go.GetComponent<CartObject>()._moveVelo = entry.Option[0] / 10f;
						go.GetComponent<CartObject>()._waitTime = entry.Option[1] / 10f;
						go.GetComponent<CartObject>()._distance = entry.Option[2] / 10f;
					}
					
					if (go.GetComponent<PatrolCarObject>() != null)
					{
						go.GetComponent<PatrolCarObject>()._moveVelo = entry.Option[0] / 10f;
						go.GetComponent<PatrolCarObject>()._waitTime = entry.Option[1] / 10f;
						go.GetComponent<PatrolCarObject>()._distance = entry.Option[2] / 10f;
					}

					if (frameCount++ > updateFrameCount)
					{
						frameCount = 0;
						if (Time.unscaledDeltaTime > 1f / 60f)
							updateFrameCount = Mathf.Max(1, updateFrameCount - 1);
						else
							updateFrameCount += 1;
						yield return null;
					}
				}
				
				// Same steps again for MissionObject; this is the last spawn loop before
				// decoration.
				for (int i = 0; i < dataClass.InGameMissionObject.Count; i++)
				{
					GSE_SubClass entry = dataClass.InGameMissionObject[i];
					
					string objCategory = "MissionObject";
					string obName = entry.Name;
					string trueName = entry.Name.Split(' ')[0];
					
					var go = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + objCategory + "/" + trueName), root.transform.Find(objCategory));
					go.name = obName;
					
					go.transform.localPosition = new Vector3(entry.Transform[0], entry.Transform[1], entry.Transform[2]) / 10;
					go.transform.localPosition += editorPivot;
					go.transform.localEulerAngles = new Vector3(entry.Transform[3], entry.Transform[4], entry.Transform[5]) / 10;
					go.transform.localScale = new Vector3(entry.Transform[6], entry.Transform[7], entry.Transform[8])/ 10;
					
					if (go.GetComponent<CartObject>() != null)
					{
						go.GetComponent<CartObject>()._moveVelo = entry.Option[0] / 10f;
						go.GetComponent<CartObject>()._waitTime = entry.Option[1] / 10f;
						go.GetComponent<CartObject>()._distance = entry.Option[2] / 10f;
					}
					
					if (go.GetComponent<PatrolCarObject>() != null)
					{
						go.GetComponent<PatrolCarObject>()._moveVelo = entry.Option[0] / 10f;
						go.GetComponent<PatrolCarObject>()._waitTime = entry.Option[1] / 10f;
						go.GetComponent<PatrolCarObject>()._distance = entry.Option[2] / 10f;
					}

					if (frameCount++ > updateFrameCount)
					{
						frameCount = 0;
						if (Time.unscaledDeltaTime > 1f / 60f)
							updateFrameCount = Mathf.Max(1, updateFrameCount - 1);
						else
							updateFrameCount += 1;
						yield return null;
					}
				}

				#region 요즘 어떠한 사정으로 인해, 인게임 플레인은 3x3으로만 초기화하게 됨

				// decoRow holds empty cells filled like tiles, internalRow holds empty cells with
				// an orthogonal tile neighbour, and internalDiagonalRow holds empty cells touching
				// tiles only diagonally. Values are counts in the first pass and 4-bit direction
				// masks afterwards.
				var decoRow             = new Dictionary<Vector3Int, int>();
				var internalRow         = new Dictionary<Vector3Int, int>();
				var internalDiagonalRow = new Dictionary<Vector3Int, int>();

				// First pass: each empty cell one step of 30 from a tile along ±x or ±z is counted
				// once per tile that reaches it. For example, an empty cell with tiles on its +z,
				// -x and -z sides gets 3, and one with a single tile neighbour gets 1.
				for (int h = 0; h < placeList.Count; ++h)
				{
					for (int i = 0; i < 4; ++i)
					{
						List<Vector3Int> sideSeekList = new List<Vector3Int>()
						{
							new Vector3Int(0, 0, 30),
							new Vector3Int(30, 0, 0),
							new Vector3Int(0, 0, -30),
							new Vector3Int(-30, 0, 0)
						};

						var targetPos = placeList[h] + sideSeekList[i];
						
						if (placeList.Exists(data => data == targetPos))
						{
							continue;
						}
						else
						{
							//해당 센터 지점 바탕으로 카운트에 추가 필요됨
							if (internalRow.ContainsKey(targetPos))
							{
								internalRow[targetPos]++;
							}
							else
							{
								internalRow.Add(targetPos, 1);
							}
						}
					}
				}
				
				foreach (KeyValuePair<Vector3Int, int> iter in internalRow)
				{
					//3개 찍히면 해당 장소를 설치하고 리스트에 추가
					if (iter.Value >= 3)
					{
						decoRow.Add(iter.Key, iter.Value);
						placeList.Add(iter.Key);
					}
				}
				
				// Reused for the second pass, which stores direction masks instead of counts.
				internalRow.Clear();
				
				//한번 더

				for (int h = 0; h < placeList.Count; ++h)
				{
					// Second pass over the enlarged placeList: an empty neighbour gets bit i for
					// the offset that reached it, where bit 0 is +z, 1 is +x, 2 is -z and 3 is -x.
					// Each offset into a given cell comes from a distinct tile, so no bit is added
					// twice and the sum stays in 0..15.
					for (int i = 0; i < 4; ++i)
					{
						List<Vector3Int> sideSeekList = new List<Vector3Int>()
						{
							new Vector3Int(0, 0, 30),
							new Vector3Int(30, 0, 0),
							new Vector3Int(0, 0, -30),
							new Vector3Int(-30, 0, 0)
						};

						var targetPos = placeList[h] + sideSeekList[i];
						
						if (placeList.Exists(data => data == targetPos))
						{
							continue;
						}
						else
						{
							if (decoRow.ContainsKey(targetPos))
							{
								continue;
							}
							
							//해당 센터 지점 바탕으로 카운트에 추가 필요됨
							if (internalRow.ContainsKey(targetPos))
							{
								internalRow[targetPos] += (1 << i);
							}
							else
							{
								internalRow.Add(targetPos, (1 << i));
							}
						}
					}
				}

				//대각 선상을 카운트
				
				for (int h = 0; h < placeList.Count; ++h)
				{
					// Third pass with diagonal offsets and the same bit scheme: bit 0 is
					// (-30,+30), 1 is (+30,+30), 2 is (+30,-30) and 3 is (-30,-30). Cells that
					// already hold an orthogonal mask are skipped, so a cell ends up in at most
					// one of the two dictionaries.
					for (int i = 0; i < 4; ++i)
					{
						List<Vector3Int> sideSeekList = new List<Vector3Int>()
						{
							new Vector3Int(-30, 0, 30),
							new Vector3Int(30, 0, 30),
							new Vector3Int(30, 0, -30),
							new Vector3Int(-30, 0, -30),
						};

						var targetPos = placeList[h] + sideSeekList[i];
						
						if (placeList.Exists(data => data == targetPos))
						{
							continue;
						}
						else
						{
							if (decoRow.ContainsKey(targetPos))
							{
								continue;
							}
							if (internalRow.ContainsKey(targetPos))
							{
								continue;	
							}
							//해당 센터 지점 바탕으로 카운트에 추가 필요됨
							if (internalDiagonalRow.ContainsKey(targetPos))
							{
								internalDiagonalRow[targetPos] += (1 << i);
							}
							else
							{
								internalDiagonalRow.Add(targetPos, (1 << i));
							}
						}
					}
				}
				
				foreach (KeyValuePair<Vector3Int, int> iter in decoRow)
				{
					var modelName = "deco_3";
					var obj = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + "Deco" + "/" + modelName), root.transform.Find("Deco"));
					
					// Position is set in world space, matching the world-space keys built from
					// tile positions.
					obj.transform.position = iter.Key;
				}

				// Indexed directly by a 4-bit mask from internalRow, so it must keep exactly 16
				// entries. Each entry gives a Deco prefab name and a Y rotation in degrees. A cell
				// reached via +z and +x has mask 1+2=3, which picks deco_2 rotated 270.
				List<KeyValuePair<string, int>> internalDrop = new List<KeyValuePair<string, int>>()
				{
					new KeyValuePair<string, int>("deco_3", 0),
					new KeyValuePair<string, int>("deco_1", 0),
					new KeyValuePair<string, int>("deco_1", 90),
					new KeyValuePair<string, int>("deco_2", 270),
					new KeyValuePair<string, int>("deco_1", 180),
					new KeyValuePair<string, int>("deco_3", 0),
					new KeyValuePair<string, int>("deco_2", 0),
					new KeyValuePair<string, int>("deco_3", 0),
					new KeyValuePair<string, int>("deco_1", 270),
					new KeyValuePair<string, int>("deco_2", 180),
					new KeyValuePair<string, int>("deco_3", 0),
					new KeyValuePair<string, int>("deco_3", 0),
					new KeyValuePair<string, int>("deco_2", 90),
					new KeyValuePair<string, int>("deco_3", 0),
					new KeyValuePair<string, int>("deco_3", 0),
					new KeyValuePair<string, int>("deco_3", 0),
				};

				foreach (var iter in internalRow)
				{
					var modelCategory = "Deco";
					var modelNode = internalDrop[iter.Value];
					var modelName = modelNode.Key;
					var obj = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + modelCategory + "/" + modelName), root.transform.Find(modelCategory));
					
					obj.transform.position = iter.Key;
					obj.transform.eulerAngles = new Vector3(0, internalDrop[iter.Value].Value, 0);
				}
				
				// Same scheme for diagonal masks. A cell reached only via the (+30,+30) offset has
				// mask 2 and gets deco_side1 at 0 degrees.
				List<KeyValuePair<string, int>> internalDiagDrop = new List<KeyValuePair<string, int>>()
				{
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side1", 270),
					new KeyValuePair<string, int>("deco_side1", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side1", 90),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side1", 180),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
					new KeyValuePair<string, int>("deco_side2", 0),
				};
				
				foreach (var iter in internalDiagonalRow)
				{
					var modelCategory = "Deco";
					var modelNode = internalDiagDrop[iter.Value];
					var modelName = modelNode.Key;
					var obj = Instantiate(Resources.Load<GameObject>("Prefabs/Ingame/" + modelCategory + "/" + modelName), root.transform.Find(modelCategory));
					
					obj.transform.position = iter.Key;
					obj.transform.eulerAngles = new Vector3(0, internalDiagDrop[iter.Value].Value, 0);
				}

				#endregion
			}
			
			// Reached only after all spawning and decoration have finished.
			_view.SetChild2();
		}
		
		// Hides the loading popup by its view name, and the final yield hands control back for one
		// more frame.
		UIManager.Instance.Hide(loadingPopup._viewName, false);
		yield return null;
	}
}

/// <summary>
/// Serializable so JsonUtility can fill it, and field names must match the keys in the map JSON. An
/// entry holds a prefab name with an optional suffix after a space, nine transform values in
/// tenths, and option values in tenths.
/// </summary>
[System.Serializable]
public class GSE_SubClass
{
	public string Name;
	public List<int> Transform = new List<int>();
	public List<int> Option = new List<int>();
}

/// <summary>
/// Top-level shape of a map file. Each list is spawned into the container of matching category, and
/// InGamePlane is spawned first because its Ground tiles drive decoration.
/// </summary>
[System.Serializable]
public class GSE_MainClass
{
	public List<GSE_SubClass> InGamePlane = new List<GSE_SubClass>();
	public List<GSE_SubClass> InGameObject = new List<GSE_SubClass>();
	public List<GSE_SubClass> InGamePlayer = new List<GSE_SubClass>();
	public List<GSE_SubClass> InGameMissionObject = new List<GSE_SubClass>();
}

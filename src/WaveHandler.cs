using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This class loads the level's waves from XML, releases subwaves as enemies die, spawns pooled
/// enemies and ends the level with a win.
/// </summary>
public class WaveHandler : MonoBehaviour 
{
	public int levelId;
	public string levelName;
	public int startGold;
	public int totalDefensePoints;
	[HideInInspector]
	public int currentDefensePoints;
	public GameObject[] enemiesPrefabs;
	public TextAsset xmlWaves;
	public TextAsset xmlMonsters;
	public TextAsset xmlLevelsInfo;

	private Transform goalPoint;
	public int enemiesOnLevel;

	private ArrayList wavesLoaded = new ArrayList();

	private int wavesCount = 0;
	private int wavesTotal = 0;
	private int subwavesCount = 0;
	private int subwavesTotal = 0;
	
	private bool waveStarted = false;
	private bool allowSubwave = false;
	
	private WaveMajor currentWave;

	public EventTriggerCallback onTriggerEvent;
	public delegate void EventTriggerCallback(GameObject obj, int eventCode);
	/// <summary>
	/// Spawning sends the literal 1, and StartNextSubwave sends the literal 3 at each subwave
	/// start.
	/// </summary>
	public static class EventTriggerCode { public const int NEXT_WAVE = 2, END_WAVE = 3; }	// codes sent: 1 enemy spawned, 2 wave start, 3 subwave start

	private InputHandler inputHandler;
	private GameController game;
	private TrapHandler trapHandler;
	private GUIController guiController;
	private CameraMinimap minimap;
	
	public List<Transform> goalPoints = new List<Transform>();
	public List<Transform> spawnPoints = new List<Transform>();
	
	private List<List<GameObject>> pooledEnemies = new List<List<GameObject>>();
	public Transform enemiesParent;
	
	public int enemiesSpawned = 0;

	// Use this for initialization
	void Awake()
	{
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		trapHandler = game.GetComponent<TrapHandler>();
		guiController = GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUIController>();
		minimap = GetComponentInChildren<CameraMinimap>();
		inputHandler = game.GetComponent<InputHandler>();
		SetupSpawnPoints();
	}
	
	void Start()
	{
		XMLHandler xmlHandler = new XMLHandler(xmlLevelsInfo);
		List<List<string>> levelsInfo = xmlHandler.GetAllLevelsInfoFromXml();		
		
		// levelId is 1-based, and column 1 of a level's row is its name.
		levelName = levelsInfo[levelId-1][1];
		currentDefensePoints = totalDefensePoints;
		SetupWaves();
		wavesTotal = wavesLoaded.Count;
		// There is one pool per prefab. An enemy id N uses pool and prefab index N-1.
		SetupObjPool();
	}
	
	public void SetupObjPool()
	{
		for(int i=0; i<enemiesPrefabs.Length; i++)
		{
			List<GameObject> pooledObjs = new List<GameObject>();
			pooledEnemies.Add(pooledObjs);
		}
	}
	
	private void SetupSpawnPoints()
	{
		GameObject spawnPointsObj = GameObject.FindGameObjectWithTag("SpawnPoints");
		// find all Goal Points on our level
		bool foundGoalPoints = true;
		int goalPt = 0;
		// Points must be named GoalPoint1, GoalPoint2 and so on without gaps. The first missing
		// number ends the search.
		while(foundGoalPoints)
		{
			Transform gPoint = spawnPointsObj.transform.FindChild("GoalPoint"+(goalPt+1));
			if(gPoint != null)
			{
				gPoint.GetComponent<TriggerArea>().Init(new TriggerArea.TriggerEventDelegate(this.OnEnterGoalPoint), "Enemy");
				goalPoints.Add(gPoint);
				goalPt++;
			}
			else
			{
				foundGoalPoints = false;
			}
		}
		
		//find all SpawnPoints on our level
		bool foundSpawnPoints = true;
		int spawnPt = 0;
		while(foundSpawnPoints)
		{
			Transform sPoint = spawnPointsObj.transform.FindChild("SpawnPoint"+(spawnPt+1));
			if(sPoint != null)
			{
				spawnPoints.Add(sPoint);
				spawnPt++;
			}
			else
			{
				foundSpawnPoints = false;
			}
		}
	}
	
	void FixedUpdate()
	{
		// Pausing or locking input also freezes subwave release.
		if(GameController.isPaused)
			return;
			
		if(!inputHandler.allowInput)
			return;

		//if it is in invasion mode
		if(waveStarted)
		{	
			if(subwavesCount < subwavesTotal)
			{	
				//If all spawned on subwave, release next one if the other is under the relase amount
				if(enemiesSpawned >= currentWave.totalUnitsSubwaves[currentWave.CurrentSubWave-1])
				{
					//if there is more waves, skip last subwave release checking
					if(currentWave.HasMoreSubWaves())
					{
						// Indexing with CurrentSubWave reads the next subwave's threshold. After
						// subwave 1 it reads releaseAmountSubwaves[1], the second subwave's value.
						if(enemiesOnLevel <= currentWave.releaseAmountSubwaves[currentWave.CurrentSubWave])
						{
							enemiesSpawned = 0;
							StartCoroutine("StartNextSubwave");
						}
					}
					//if its the last subwave release it and check if all enemies are dead
					else
					{
						// The last subwave of a wave only moves on once the level is empty. The
						// next call then returns null and pays the bonus.
						if(enemiesOnLevel <= 0)
						{
							enemiesSpawned = 0;
							StartCoroutine("StartNextSubwave");
						}
					}				
				}
			}
			//Else check to see if all subwaves were released, if so we are done with waves
			else
			{
				if(enemiesOnLevel <= 0)
				{
					// After every subwave of every wave has been released, this call gets null and
					// runs the win check.
					waveStarted = false;
					StartCoroutine("StartNextSubwave");
				}
			}
		}
	}
	
	public void StartNextWave()
	{
		if(waveStarted)
			return;
		
		if(currentWave == null)
		{
			// wavesLoaded must not be empty, or this throws.
			currentWave = wavesLoaded[0] as WaveMajor;
		}
		else
		{
			// WaveId is 1-based, so used as an index it points to the following wave. Wave "1"
			// leads to wavesLoaded[1], so IDs must run 1..n in file order.
			int nextWave = currentWave.WaveId;
			currentWave = wavesLoaded[nextWave] as WaveMajor;
		}
		
		currentWave.Activated = true;
		waveStarted = true;
		guiController.ShowReleaseBtn(false);
		
		if(game.audioController != null)
			game.audioController.PlayAnnouncer("NextWave", 0);
		
		wavesCount++;
		
		if(onTriggerEvent != null)
			onTriggerEvent(gameObject, EventTriggerCode.NEXT_WAVE);
		
		// Traps are cleared each time a wave starts.
		trapHandler.RemoveTraps();
		
		StartCoroutine("StartNextSubwave");
	}
	
	//Release next subwave, the selected (x amount)if disired, or normal way of go once all enemies have been killed
	public IEnumerator StartNextSubwave()
	{
		string storedId = string.Empty;
		// Spawn points are assigned by group order, so the first group uses SpawnPoint1.
		int spPoint = 1;
		float waitTime = 0f;
		
		ArrayList currentSubwave = currentWave.GetNextSubWave();

		if(currentSubwave == null)
		{
			game.goldAmount += currentWave.bonus;
			if(wavesCount == wavesLoaded.Count)
			{
				game.GameOver("Win");
			}
			else
			{
				waveStarted = false;
				guiController.ShowReleaseBtn(true);
			}
			yield break;
		}

		subwavesCount++;

		if(onTriggerEvent != null)
			onTriggerEvent(gameObject, 3);
		
		guiController.ShowNextWaveWarning();
		
		foreach(ArrayList enemiesPerSpawn in currentSubwave)
		{
			if(enemiesPerSpawn == null)
				continue;
		
			// Entries are read as pairs of enemy id and amount. An unpaired last id carries over
			// into the next group.
			foreach(string st in enemiesPerSpawn)
			{
				//Right now we parse a created array of arraylist
				//each arraylist is a "group" of enemies,
				//that group has attributes such as spawnpoint and a enemytype and amount per type in pairs
				//first index though has to be the spawn point
				
				if(storedId == string.Empty)
				{
					storedId = st;
				}
				else
				{
					StartCoroutine(SpawnEnemyOnSpawnPoint(spPoint, System.Convert.ToInt32(storedId), System.Convert.ToInt32(st), waitTime));
					// Each pair's start is staggered by an extra 1.2 s on top of the 1 s loop
					// wait. The third pair is launched at 2 s with a 2.4 s delay, so it starts 4.4
					// s in.
					waitTime += 1.2f;
					storedId = string.Empty;
					yield return new WaitForSeconds(1f);
				}			
			}
			//at the end of each array, we up the spawn point so that
			//eacharraylist == group, will be spanwed on that particular spawn point, along with the enemies on it
			spPoint++;
		}
		yield return new WaitForSeconds(1f);
	}
	
	//Simply spanws an enemy on the specified spawn point based on enemy id and enemy amount
	//Where name is the enemy module name and the specified id 
	//in the enemies array may differ, so we check that as well, if not found
	//it returns null
	public IEnumerator SpawnEnemyOnSpawnPoint(int spawnNum, int enemyId, int amount, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		// The offset is drawn once per call, so every unit of a batch appears at the same point.
		Vector3 pos = new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), 0f, 0f);
		pos += spawnPoints[spawnNum-1].position;
		
		for(int i=0; i<amount; i++)
		{
			GameObject enemyObj = GetPooledEnemy(enemyId-1);
			enemyObj.SetActive(true);
			Enemy enemy = enemyObj.GetComponent<Enemy>();
			
			// The agent is disabled while the transform moves so that it does not snap the enemy
			// back to its old navmesh position.
			enemy.GetComponent<NavMeshAgent>().enabled = false;
			enemyObj.transform.position = pos;
			enemy.GetComponent<NavMeshAgent>().enabled = true;
			enemyObj.GetComponent<Rigidbody>().isKinematic = true;
			
			// Reused pool objects are reset, and new ones are initialised only once.
			if (enemy.configured)
			{
				enemy.ResetEnemy();
			}
			else
			{
				enemy.Init(enemyId.ToString(), goalPoints, new Enemy.UnitEventDelegate(game.OnUnitEvent), xmlMonsters);
			}
			//The current invasion isnt over till all enemies are dead
			enemiesOnLevel++;
			enemiesSpawned++;

			if(onTriggerEvent != null)
				onTriggerEvent(enemyObj, 1);
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	public GameObject GetPooledEnemy(int enemyIndex)
	{
		// The first inactive instance is reused. The pool only ever grows.
		for(int i=0; i< pooledEnemies[enemyIndex].Count; i++)
		{
			if(!pooledEnemies[enemyIndex][i].activeInHierarchy)
				return pooledEnemies[enemyIndex][i];
		}

		GameObject enemyObj = Instantiate(enemiesPrefabs[enemyIndex]) as GameObject;
		// The hash code suffix keeps instance names distinct.
		enemyObj.name = enemiesPrefabs[enemyIndex].name + enemyObj.GetHashCode();
		enemyObj.transform.parent = enemiesParent;
		pooledEnemies[enemyIndex].Add(enemyObj);
		// The minimap marker is registered once at creation, so reused enemies keep their existing
		// marker.
		minimap.markers.Add( enemyObj.transform.FindChild("MiniMap_Circle") );
		return enemyObj;
	}
	
	private void OnEnterGoalPoint(Collider other, bool eventCode)
	{
		Enemy enemy = other.GetComponent<Enemy>();
		if (enemy != null)
		{
			game.OnUnitEvent(enemy, 2);
		}
	}
	
	public int WaveCurrentNum
	{
		get{ return wavesCount; }	
	}
	
	public int WaveTotalNum
	{
		get{ return wavesTotal; }
	}
	
	public int SubWaveCurrentNum
	{
		get{ return subwavesCount; }	
	}
	
	public int SubWaveTotalNum
	{
		get{ return subwavesTotal; }
	}
	
	public bool WaveStarted
	{
		get{ return waveStarted; }
	}
	
	public Transform GetRandomSpawnPoint()
	{
		// The integer Range excludes its max, so every index is valid. An empty list throws.
		int r = UnityEngine.Random.Range(0, spawnPoints.Count);
		return spawnPoints[r];
	}
	
	public void SetupWaves()
	{
		XMLHandler wavesXMLHandler =  new XMLHandler(xmlWaves);
		wavesLoaded = wavesXMLHandler.GetWavesFromXml();
		
		
		for(int i=0; i<wavesLoaded.Count; i++)
		{
			WaveMajor wave = wavesLoaded[i] as WaveMajor;
			// subwavesTotal is summed over all waves and never reset, so calling this twice
			// doubles it.
			subwavesTotal += wave.totalSubwaves;
		}
	}
}

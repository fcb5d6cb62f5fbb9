/*
 * Runs the enemy spawning for a side-scrolling scene: Start evens out the left and right
 * spawn-point columns, registers a pool entry for every enemy prefab, then starts endless
 * coroutines. Six coroutines drop single enemies at random intervals, one spends queued mini waves
 * and one spends queued special waves. All spawning goes through SpawnEnemy, which takes an
 * instance from the shared SpawnPool, mirrors it for its direction and fills in its stats and
 * drops. The wave methods place groups on the spawn-point column and stagger them with StartMove
 * delays, and several flip the sign of the lineSpace held in the define they are given. Other code
 * drives the spawner through isEnabled, the wave counters and IncMoreEnemyCount, and hands enemies
 * back through Despawn.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class EnemySpawner : MonoBehaviour 
{
	/// <summary>
	/// Picks where an oblique wave starts: Up starts at spawn point 0 and Down at spawn point 4.
	/// </summary>
	public enum ObliqueWaveType
	{
		Up,
		Down,
	}
	[System.Serializable]
	public class OneLineWaveDefine
	{
		public int count;
		public float interval;
		public float moveSpeed = 3;
		public BulletDefine bulletDef;
	}
	/// <summary>
	/// With flipCount 0 the wave bounces between bounds; with a nonzero flipCount it reverses
	/// lineSpace on a fixed count of steps instead.
	/// </summary>
	[System.Serializable]
	public class TriangleWaveDefine
	{
		public int count;
		public float lineSpace;
		public int flipCount = 0;
		public float interval;
		public float moveSpeed = 3;
		public BulletDefine bulletDef;
	}
	[System.Serializable]
	public class ObliqueWaveDefine
	{
		public ObliqueWaveType type;
		public int count;
		public float lineSpace;
		public float interval;
		public float moveSpeed = 3;
		public BulletDefine bulletDef;
	}
	[System.Serializable]
	public class WaveWaveDefine
	{
		public int count;
		public float lineSpace;
		public float interval;
		public float moveSpeed = 3;
		public BulletDefine bulletDef;
	}

	/// <summary>
	/// Gates all spawning; the coroutines keep running while it is false and poll it every 0.1
	/// seconds.
	/// </summary>
	public bool isEnabled;

	public DropItemManager dropItemManager;

	/* position in left side of the scene. */
	public GameObject[] leftSpawnPoints;
	/* position in right side of the scene */
	public GameObject[] rightSpawnPoints;

	public SpawnDefine normalSpawnDefine;
	public SpawnDefine goldSpawnDefine;
	public SpawnDefine specialSpawnDefine;
	public SpawnDefine strongSpecialSpawnDefine;
	public SpawnDefine bigBossSpawnDefine;
	public SpawnDefine smallBossSpawnDefine;
	public SpawnDefine miniSpawnDefine;

	public OneLineWaveDefine oneLineWaveDefine;
	public TriangleWaveDefine triangleWaveDefine;
	public ObliqueWaveDefine obliqueWaveDefine;
	public WaveWaveDefine waveWaveDefine;
	public TriangleWaveDefine miniWaveDefine;

	private PathologicalGames.SpawnPool enemyPool;
	/// <summary>
	/// Count of queued special waves; SpawnSpecialWave spends one per frame until it reaches zero.
	/// </summary>
	public int specialWaveCount = 0;
	public int miniWaveCount = 0;
	/// <summary>
	/// Any positive total switches spawnIntervalScale to spawnIntervalScaleMore; the size of the
	/// total does not matter.
	/// </summary>
	private int moreEnemyCount = 0;

	/// <summary>
	/// Multiplies both ends of every SpawnDefine interval, so 0.5 turns a 2–4 second wait into 1–2
	/// seconds.
	/// </summary>
	public float spawnIntervalScale = 1.0f;

	public float spawnIntervalScaleMore = 0.5f;

	void Start()
	{
		// SetupEnemyPool has to run before the coroutines start, because every spawn looks up its
		// pool entry by prefab name.
		alignSpawnPoints(leftSpawnPoints);
		alignSpawnPoints(rightSpawnPoints);

		enemyPool = GetComponent<PathologicalGames.SpawnPool>();

		// Setup Pool
		SetupEnemyPool();

		// Start each type spawn coroutine
		StartCoroutine(SpawnWithDefine(normalSpawnDefine));
		StartCoroutine(SpawnWithDefine(goldSpawnDefine));
		StartCoroutine(SpawnWithDefine(specialSpawnDefine));
		StartCoroutine(SpawnWithDefine(strongSpecialSpawnDefine));
		StartCoroutine(SpawnWithDefine(bigBossSpawnDefine,true));
		StartCoroutine(SpawnWithDefine(smallBossSpawnDefine,true));

		StartCoroutine(SpawnMiniWave(miniSpawnDefine,miniSpawnDefine.dropItemsDefine));

		StartCoroutine(SpawnSpecialWave());
	}

	// 讓spawnpoint 生成的位置以直線平均分怖
	void alignSpawnPoints(GameObject [] spawnPoints)
	{
		// Keeps the first and last points and spaces the inner ones evenly on y between them,
		// leaving x and z alone. With five points from y 4 to y -4 the step is 2, so points 1–3
		// move to 2, 0 and -2. Needs at least one point; with one point the loop does not run.
		Vector3 distance = spawnPoints[0].transform.position -
			spawnPoints[spawnPoints.Length-1].transform.position;
		float distancePerLine = distance.y / (spawnPoints.Length-1);
		for (int i = 1; i < spawnPoints.Length-1; i++)
		{
			Vector3 newPos = spawnPoints[i].transform.position;
			newPos.y = spawnPoints[0].transform.position.y - i * distancePerLine;
			spawnPoints[i].transform.position = newPos;
		}
	}

	// Sets up the pools.
	void AddPrefabPool(SpawnDefine define)
	{
		// Makes one PrefabPool per prefab, with limitFIFO so a full pool reuses its oldest
		// instance.
		if (enemyPool)
		{
			foreach (GameObject prefab in define.prefabs)
			{
				PrefabPool pool = new PathologicalGames.PrefabPool(prefab.transform);
				// 避免生成怪物太快而重疊
				pool.limitFIFO = true;
				// preloadAmount must not larger than limitAmount
				pool.preloadAmount = define.prefabPreloadAmount;
				enemyPool.CreatePrefabPool(pool);
			}
		}
	}
	void SetupEnemyPool()
	{
		AddPrefabPool(normalSpawnDefine);
		AddPrefabPool(goldSpawnDefine);
		AddPrefabPool(specialSpawnDefine);
		AddPrefabPool(strongSpecialSpawnDefine);
		AddPrefabPool(bigBossSpawnDefine);
		AddPrefabPool(smallBossSpawnDefine);
		AddPrefabPool(miniSpawnDefine);
	}

	public EnemyController.MoveDirection RandomMoveDirection()
	{
		// Random.Range on ints leaves out the upper bound, so this draws 0–100: 50 values give
		// Left and 51 give Right.
		int rand = Random.Range(0,101);
		if (rand < 50)
			return EnemyController.MoveDirection.Left;
		else
			return EnemyController.MoveDirection.Right;
	}

	Vector3 RandomSpawnPoint(EnemyController.MoveDirection dir,bool useSpawnPointRang = false)
	{
		// Enemies moving left enter from the right-hand column and the other way round; with the
		// range flag the y is any value between the column's first and last point, with x and z
		// taken from point 0.
		if (dir == EnemyController.MoveDirection.Left)
		{
			if (!useSpawnPointRang)
			{
				return rightSpawnPoints[Random.Range(0,rightSpawnPoints.Length)].transform.position;
			}
			else
			{
				Vector3 pos = rightSpawnPoints[0].transform.position;
				pos.y = Random.Range(pos.y,rightSpawnPoints[rightSpawnPoints.Length-1].transform.position.y);
				return pos;
			}
		}
		else
		{
			if (!useSpawnPointRang)
			{
				return leftSpawnPoints[Random.Range(0,leftSpawnPoints.Length)].transform.position;
			}
			else
			{
				Vector3 pos = leftSpawnPoints[0].transform.position;
				pos.y = Random.Range(pos.y,leftSpawnPoints[leftSpawnPoints.Length-1].transform.position.y);
				return pos;
			}
		}
	}
	/// <summary>
	/// Uses index 2, the middle of five points; the wave methods also read indices 0, 1, 3 and 4,
	/// so each column needs at least five points.
	/// </summary>
	Vector3 CenterSpawnPoint(EnemyController.MoveDirection dir)
	{
		Vector3 spawnPoint;
		if (dir == EnemyController.MoveDirection.Left)
			spawnPoint = rightSpawnPoints[2].transform.position;
		else
			spawnPoint = leftSpawnPoints[2].transform.position;
		return spawnPoint;
	}
	Vector3 SpawnPointAtIndex(EnemyController.MoveDirection dir,int index)
	{
		if (dir == EnemyController.MoveDirection.Left)
			return rightSpawnPoints[index].transform.position;
		else
			return leftSpawnPoints[index].transform.position;
	}

	public Transform RandomPrefabWithSpawnDefine(SpawnDefine def)
	{
		// Looks the pool entry up by the prefab's name and returns that entry's prefab; returns
		// null only when no pool entry exists at all.
		if (enemyPool.prefabPools.Count != 0)
		{
			/* Randomly get an enemy prefab. */
			int index = Random.Range(0,def.prefabs.Length);
			string name = def.prefabs[index].name;
			PathologicalGames.PrefabPool pool = enemyPool.prefabPools[name];
			return pool.prefab.transform;
		}
		return null;
	}

	Vector3 NormalizeSpawnPointZOrder(Vector3 spawnPoint)
	{
		// Sets z to where the point sits in the left column's height, measured from its last
		// point, plus jitter in -3 to 3. With the column running from y 4 to -4, y 0 gives 0.5
		// before jitter. Right-side spawns are measured against the left column as well.
		Vector3 range = leftSpawnPoints[0].transform.position -
			leftSpawnPoints[leftSpawnPoints.Length-1].transform.position;
		Vector3 spawnPointRange = spawnPoint - 
			leftSpawnPoints[leftSpawnPoints.Length-1].transform.position;
		Vector3 posNormalized = spawnPoint;
		posNormalized.z = spawnPointRange.y / range.y +
			Random.Range(-3.0f,3.0f);
		return posNormalized;
	}
	public EnemyController SpawnEnemy(SpawnDefine define,Vector3 spawnPoint,
			EnemyController.MoveDirection dir,Transform forcePrefab = null)
	{
		// A forced prefab skips the random pick; the waves pass one so that a whole group shares
		// one enemy type.
		Transform prefab = forcePrefab;
		if (prefab == null)
			prefab = RandomPrefabWithSpawnDefine(define);

		/* Spawn enemy from pool, add into the child of enemyPool. Spawn
		 * automatically activates enemy. */
		GameObject enemyObject = enemyPool.Spawn(prefab,spawnPoint,Quaternion.identity).gameObject;
		enemyObject.SetActive(true);
		enemyObject.transform.position = NormalizeSpawnPointZOrder(spawnPoint);

		/* Setup enemy profile. */
		EnemyController enemy = 
			enemyObject.GetComponent<EnemyController>();
		enemy.Reset();
		enemy.isDied = false;
		SetupBulletDefine(enemy,define.bulletDefine);
		enemy.moveSpeed = define.moveSpeed;
		enemy.health = define.health;
		enemy.moveDirection = dir;

		tk2dSprite enemySprite = enemyObject.GetComponent<tk2dSprite>();

		// Left movers are mirrored on x and their particle systems are turned to match; Despawn
		// puts the scale back to one.
		if (dir == EnemyController.MoveDirection.Left)
		{
			enemyObject.transform.localScale = new Vector3(-1,1,1);
			ParticleSystem [] particles = enemyObject.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem sys in particles)
			{
				sys.transform.rotation = Quaternion.Euler(180,-90,0);
			}
		}
		else
		{
			enemyObject.transform.localScale = Vector3.one;
			ParticleSystem [] particles = enemyObject.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem sys in particles)
			{
				sys.transform.rotation = Quaternion.Euler(0,-90,0);
			}
		}

		// Drops are cleared first, so a reused instance keeps none from its last life when no
		// DropItemManager is set.
		enemy.dropItems = null;
		if (dropItemManager)
		{
			dropItemManager.AssembleDropItems(enemy,define.dropItemsDefine);
		}

		return enemy;
	}

	IEnumerator SpawnWithDefine(SpawnDefine def, bool useSpawnPointRang = false)
	{
		if (enemyPool)
		{
			/* Create a infinite loop until the gameObject is disabled. */
			while (gameObject.activeSelf)
			{
				// A disabled define or spawner is polled every 0.1 seconds instead of drawing a
				// spawn interval.
				if (!def.spawnEnabled || !isEnabled)
				{
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					/* Wait for random duration time. */
					yield return new WaitForSeconds(
							Random.Range(
								def.spawnInterval.min * spawnIntervalScale,
								def.spawnInterval.max * spawnIntervalScale));
					
					// isEnabled is checked again because it may have changed during the random
					// wait.
					if (isEnabled)
					{
						EnemyController.MoveDirection dir = RandomMoveDirection();
						EnemyController enemy = SpawnEnemy(def,RandomSpawnPoint(dir,useSpawnPointRang),dir);
						enemy.StartMove();
					}
					else
					{
						yield return new WaitForSeconds(0.1f);
					}
				}
			}
		}
	}

	IEnumerator SpawnSpecialWave()
	{
		if (enemyPool)
		{
			/* Create a infinite loop until the gameObject is disabled. */
			while (gameObject.activeSelf)
			{
				// Each pending wave costs one decrement; at zero the loop polls every 0.1 seconds.
				if (specialWaveCount == 0 || !isEnabled)
				{
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					specialWaveCount--;
				
					if (isEnabled)
					{
						// Triangle waves fill two of the five cases, so they come up 2 in 5 times
						// and the other shapes 1 in 5 each.
						int rand = Random.Range(0,5);
						switch (rand)
						{
							case 0:
								SpawnOneLineWave(oneLineWaveDefine);
								break;
							case 1:
								SpawnObliqueWave(obliqueWaveDefine);
								break;
							case 2:
								SpawnTriangleWave(triangleWaveDefine);
								break;
							case 3:
								SpawnTriangleWave(triangleWaveDefine);
								break;
							case 4:
								SpawnWaveWave(waveWaveDefine);
								break;
						}
						// Waiting one frame after each wave means several queued waves spawn one
						// per frame, not all at once.
						yield return null;
					}
				}
			}
		}
	}

	void SetupBulletDefine(EnemyController enemy,BulletDefine bulletDef)
	{
		enemy.bulletSpeed = bulletDef.speed;
		enemy.minBullet = bulletDef.min;
		enemy.maxBullet = bulletDef.max;
	}

	/// <summary>
	/// Every enemy starts at the same point and is held back by StartMove, so with interval 0.5 and
	/// count 4 they set off after 0, 0.5, 1.0 and 1.5 seconds.
	/// </summary>
	public void SpawnOneLineWave(Transform prefab,EnemyController.MoveDirection dir,OneLineWaveDefine def,DropItemDefine dropItemDefine = null)
	{
		Vector3 spawnPoint = RandomSpawnPoint(dir);
		for (int i = 0; i < def.count; i++)
		{
			EnemyController enemy = SpawnEnemy(normalSpawnDefine,spawnPoint,dir,prefab);

			enemy.moveSpeed = def.moveSpeed;
			SetupBulletDefine(enemy,def.bulletDef);
			// SpawnEnemy has already assembled drops from normalSpawnDefine; this assembles them
			// again with the wave's drop define.
			if (dropItemManager)
			{
				dropItemManager.AssembleDropItems(enemy,dropItemDefine);
			}
			enemy.StartMove(def.interval * i);
		}
	}

	public void SpawnOneLineWave(OneLineWaveDefine def,DropItemDefine dropItemsDefine = null)
	{
		SpawnOneLineWave(RandomPrefabWithSpawnDefine(normalSpawnDefine),
				RandomMoveDirection(),def,dropItemsDefine);
	}

	public void SpawnTriangleWave(Transform prefab,EnemyController.MoveDirection dir,
			TriangleWaveDefine def,Vector3 spawnPoint,DropItemDefine dropItemDefine = null)
	{
		// The up and down points start one lineSpace off the centre and move apart by lineSpace
		// each step. upBound is that first up y, and downBound is the y of spawn point 0.
		Vector3 upSpawnPoint = spawnPoint;
		Vector3 downSpawnPoint = spawnPoint;
		upSpawnPoint.y += def.lineSpace;
		downSpawnPoint.y -= def.lineSpace;

		float upBound = upSpawnPoint.y;
		float downBound = SpawnPointAtIndex(dir,0).y;
		// The line space flips during the wave; the define gets it back at the end.
		float lineSpace = def.lineSpace;

		int counter = 0;
		// flip starts true, so step 0 places one enemy at the centre. Steps that place a single
		// enemy still move the up and down points, so the first pair lands two lineSpaces from the
		// centre.
		bool flip = true;
		int flipX = 0;
		for (int i = 0; i < def.count; i++)
		{
			// Counted mode: the sign reverses every flipCount+1 steps, and every second reversal
			// makes the next enemy a single one at the centre.
			if (def.flipCount != 0)
			{
				if (counter == def.flipCount)
				{
					def.lineSpace = -def.lineSpace;
					counter = 0;
					flipX++;
					if (flipX == 2)
					{
						flip = true;
						flipX = 0;
					}
				}
				else
				{
					counter++;
				}
			}
			else
			{
				// Bounce mode: a positive step that would take the up point past downBound
				// reverses; a negative step that would go below upBound reverses and spawns one
				// centre enemy. With centre 0, lineSpace 1, spawn point 0 at y 3 and count 6,
				// enemies come at 0, ±2, ±3, ±2, 0, ±2.
				float nextLineSpace = upSpawnPoint.y + def.lineSpace;
				if (def.lineSpace > 0)
				{
					if (nextLineSpace > downBound)
					{
						def.lineSpace = -def.lineSpace;
					}
				}
				else
				{
					if (nextLineSpace < upBound)
					{
						def.lineSpace = -def.lineSpace;
						flip = true;
					}
				}
			}

			// Single steps place one enemy at the centre point; other steps place a mirrored pair
			// on the up and down points, both with the same start delay.
			if (flip)
			{
				EnemyController enemy = SpawnEnemy(normalSpawnDefine,spawnPoint,dir,prefab);
				enemy.moveSpeed = def.moveSpeed;
				SetupBulletDefine(enemy,def.bulletDef);
				if (dropItemManager)
				{
					dropItemManager.AssembleDropItems(enemy,dropItemDefine);
				}
				enemy.StartMove(def.interval * i);
				flip = false;
			}
			else
			{
				EnemyController up = SpawnEnemy(normalSpawnDefine,upSpawnPoint,dir,prefab);
				up.moveSpeed = def.moveSpeed;
				SetupBulletDefine(up,def.bulletDef);
				if (dropItemManager)
				{
					dropItemManager.AssembleDropItems(up,dropItemDefine);
				}
				up.StartMove(def.interval * i);
				EnemyController down = SpawnEnemy(normalSpawnDefine,downSpawnPoint,dir,prefab);
				down.moveSpeed = def.moveSpeed;
				SetupBulletDefine(down,def.bulletDef);
				if (dropItemManager)
				{
					dropItemManager.AssembleDropItems(down,dropItemDefine);
				}
				down.StartMove(def.interval * i);
			}
			upSpawnPoint.y += def.lineSpace;
			downSpawnPoint.y -= def.lineSpace;
		}
		def.lineSpace = lineSpace;
	}

	public void SpawnTriangleWave(Transform prefab,EnemyController.MoveDirection dir,
			TriangleWaveDefine def,DropItemDefine dropItemDefine = null)
	{
		SpawnTriangleWave(prefab,dir,def,CenterSpawnPoint(dir),dropItemDefine);
	}

	public void SpawnTriangleWave(TriangleWaveDefine def,DropItemDefine dropItemDefine = null)
	{
		SpawnTriangleWave(RandomPrefabWithSpawnDefine(normalSpawnDefine),
				RandomMoveDirection(),def,dropItemDefine);
	}

	IEnumerator SpawnMiniWave(SpawnDefine def, DropItemDefine dropItemDefine = null)
	{
		if (enemyPool)
		{
			/* Create a infinite loop until the gameObject is disabled. */
			while (gameObject.activeSelf)
			{
				// The else branch does not yield, so every queued mini wave spawns in the same
				// frame before the loop waits again.
				if (miniWaveCount == 0 || !isEnabled || !def.spawnEnabled)
				{
					yield return new WaitForSeconds(0.1f);
				}
				else
				{
					miniWaveCount--;
					SpawnMiniWave(miniWaveDefine,dropItemDefine);
				}
			}
		}
	}

	public void SpawnMiniWave(TriangleWaveDefine def,DropItemDefine dropItemDefine = null)
	{
		EnemyController.MoveDirection dir = RandomMoveDirection();
		// The start y is random between spawn points 3 and 1, and the triangle is drawn with
		// miniWaveDefine and a mini prefab.
		float upBound = SpawnPointAtIndex(dir,3).y;
		float downBound = SpawnPointAtIndex(dir,1).y;
		Vector3 spawnPoint = RandomSpawnPoint(dir);
		spawnPoint.y = Random.Range(upBound,downBound);
		SpawnTriangleWave(RandomPrefabWithSpawnDefine(miniSpawnDefine),
				dir,def,spawnPoint,dropItemDefine);
	}

	public void SpawnObliqueWave(Transform prefab,EnemyController.MoveDirection dir,ObliqueWaveDefine def,DropItemDefine dropItemDefine = null)
	{
		Vector3 spawnPoint;
		float boundToStopLine = 0;
		// Sets the sign of def.lineSpace for good: Up forces it negative and Down forces it
		// positive, and it is not set back afterwards.
		switch (def.type)
		{
			case ObliqueWaveType.Up:
				spawnPoint = SpawnPointAtIndex(dir,0);
				boundToStopLine = SpawnPointAtIndex(dir,4).y;
				if (def.lineSpace > 0)
					def.lineSpace = -def.lineSpace;
				break;
			case ObliqueWaveType.Down:
			default:
				spawnPoint = SpawnPointAtIndex(dir,4);
				if (def.lineSpace < 0)
					def.lineSpace = -def.lineSpace;
				boundToStopLine = SpawnPointAtIndex(dir,0).y;
				break;
		}

		for (int i = 0; i < def.count; i++)
		{
			EnemyController enemy = SpawnEnemy(normalSpawnDefine,spawnPoint,dir,prefab);
			enemy.moveSpeed = def.moveSpeed;
			SetupBulletDefine(enemy,def.bulletDef);
			if (dropItemManager)
			{
				dropItemManager.AssembleDropItems(enemy,dropItemDefine);
			}
			enemy.StartMove(def.interval * i);
			// The bound is checked after each spawn, so one enemy past it still appears. Up from y
			// 4 with bound -4 and lineSpace 2 spawns at 4, 2, 0, -2, -4 and -6, then returns, even
			// if count was larger.
			switch (def.type)
			{
				case ObliqueWaveType.Up:
					if (spawnPoint.y < boundToStopLine)
						return;
					break;
				case ObliqueWaveType.Down:
					if (spawnPoint.y > boundToStopLine)
						return;
					break;
			}
			spawnPoint.y += def.lineSpace;
		}
	}

	public void SpawnObliqueWave(ObliqueWaveDefine def,DropItemDefine dropItemDefine = null)
	{
		SpawnObliqueWave(RandomPrefabWithSpawnDefine(normalSpawnDefine),
				RandomMoveDirection(),def,dropItemDefine);
	}

	public void SpawnWaveWave(Transform prefab,EnemyController.MoveDirection dir,
			WaveWaveDefine def,DropItemDefine dropItemDefine = null)
	{
		float upBound = SpawnPointAtIndex(dir,0).y;
		float downBound = SpawnPointAtIndex(dir,4).y;

		Vector3 spawnPoint = CenterSpawnPoint(dir);
		for (int i = 0; i < def.count; i++)
		{
			EnemyController enemy = SpawnEnemy(normalSpawnDefine,spawnPoint,dir,prefab);
			enemy.moveSpeed = def.moveSpeed;
			SetupBulletDefine(enemy,def.bulletDef);
			if (dropItemManager)
			{
				dropItemManager.AssembleDropItems(enemy,dropItemDefine);
			}
			enemy.StartMove(def.interval * i);

			// Reverses after spawning beyond a bound, and the new sign stays in def for later
			// waves. From centre 0 with bounds 4 and -4 and lineSpace 3, y runs 0, 3, 6, 3, 0, -3,
			// -6, -3.
			if (spawnPoint.y > upBound || spawnPoint.y < downBound)
			{
				def.lineSpace = -def.lineSpace;
			}
			spawnPoint.y += def.lineSpace;
		}
	}

	public void SpawnWaveWave(WaveWaveDefine def,DropItemDefine dropItemDefine = null)
	{
		SpawnWaveWave(RandomPrefabWithSpawnDefine(normalSpawnDefine),
				RandomMoveDirection(),def,dropItemDefine);
	}

	// Call by Enemy to despawn the instance from pool
	public void Despawn(GameObject instance)
	{
		// Undoes the left-facing mirror from SpawnEnemy before the instance goes back to the pool.
		instance.transform.localScale = Vector3.one;
		enemyPool.Despawn(instance.transform);
	}

	public int GetSpawnedCount()
	{
		return enemyPool.Count;
	}

	public EnemyController this[int index]
	{
		// Reads the pool's entry at index and returns its EnemyController component.
		get {return enemyPool[index].gameObject.GetComponent<EnemyController>();}
	}

	public void IncSpecialWaveCount()
	{
		specialWaveCount++;
	}
	public void IncMiniWaveCount()
	{
		miniWaveCount++;
	}
	
	public void DisableSpecialWave()
	{
		specialWaveCount=0;
	}

	public void DisableMiniWave()
	{
		miniWaveCount=0;
	}

	/// <summary>
	/// n may be negative to take back an earlier increase; the scale goes back to 1 once the total
	/// is zero or less.
	/// </summary>
	public void IncMoreEnemyCount(int n)
	{
		moreEnemyCount+=n;
		if (moreEnemyCount > 0)
			spawnIntervalScale = spawnIntervalScaleMore;
		else
			spawnIntervalScale = 1.0f;
	}
	private void DisableMoreEnemyCount()
	{
		moreEnemyCount=0;
		spawnIntervalScale = 1.0f;
	}

	/// <summary>
	/// Stops queued special and mini waves and puts the spawn interval back to normal in one call.
	/// </summary>
	public void ClearAllCount()
	{
		DisableMoreEnemyCount();
		DisableMiniWave();
		DisableSpecialWave();
	}
}

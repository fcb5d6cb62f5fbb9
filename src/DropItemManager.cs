using UnityEngine;
using System.Collections;

/// <summary>
/// Drop item manager.
/// </summary>
public class DropItemManager : MonoBehaviour
{
		/// <summary>
		/// The pool manager.
		/// </summary>
		public GamePoolManager poolManager;

		/// <summary>
		/// The coin item prefab.
		/// </summary>
		public GameObject coinItemPrefab;

		/// <summary>
		/// The small coin item prefab.
		/// </summary>
		public GameObject smallCoinItemPrefab;

		/// <summary>
		/// The drop item prefabs.
		/// </summary>
		public GameObject[] dropItemPrefabs;
	
		/// <summary>
		/// The coin rain rang object.
		/// </summary>
		public GameObject coinRainRangObject;

		/// <summary>
		/// The coin rain interval.
		/// </summary>
		public CoinRainInterval coinRainInterval;
	
		/// <summary>
		/// The gold enemy died damage.
		/// </summary>
		public int goldEnemyDiedDamage = 2;

		/// <summary>
		/// The coin rain small coin odds.
		/// </summary>
		public float conRainSmallCoinOdds = 90f;

		/// <summary>
		/// The enable coin rain count.
		/// </summary>
		private int enableCoinRainCount = 0;

		/// <summary>
		/// The enemy spawner.
		/// </summary>
		private EnemySpawner enemySpawner;

		/// <summary>
		/// The coin rain rang rect.
		/// </summary>
		Rect coinRainRangRect;

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start ()
		{
				if (!poolManager) {
						poolManager = GetComponent<GamePoolManager> ();
				}
		
				if (poolManager) {
						enemySpawner = poolManager.enemySpawner;
				}

				StartCoroutine (DoCoinRain ());
		}
	
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update ()
		{
		}
	
		/// <summary>
		/// Randoms the drop item.
		/// </summary>
		/// <returns>The drop item.</returns>
		public GameObject RandomDropItem ()
		{
				// Random.Range with int bounds excludes the upper bound, so every prefab index is
				// reachable; an empty array is guarded by the caller.
				return dropItemPrefabs [Random.Range (0, dropItemPrefabs.Length)];
		}
	
		/// <summary>
		/// Assembles the drop items.
		/// </summary>
		/// <param name="enemy">Enemy.</param>
		/// <param name="def">Def.</param>
		public void AssembleDropItems (EnemyController enemy, DropItemDefine def)
		{
				// Without a define or any drop prefabs, the enemy keeps whatever dropItems it
				// already had.
				if (def == null || dropItemPrefabs.Length < 1) {
						return;
				}
		
				// The int Random.Range excludes its maximum, hence the +1 so maxDrop itself can be
				// rolled; e.g. min 1, max 3 gives 1, 2 or 3.
				int dropItemCount = Random.Range (def.minDrop, def.maxDrop + 1);
				int smallCoinCount = Random.Range (def.minSmallCoinDrop, def.maxSmallCoinDrop + 1);
				int coinCount = Random.Range (def.minCoinDrop, def.maxCoinDrop + 1);
		
				int totalDropCount = dropItemCount + smallCoinCount + coinCount;
		
				// The array is sized to the exact total and filled in order: random items, then
				// small coins, then coins.
				enemy.dropItems = new GameObject[totalDropCount];
		
				int index = 0;
		
				for (int i = 0; i < dropItemCount; i++) {
						enemy.dropItems [index] = RandomDropItem ();
						index++;
				}
		
				for (int i = 0; i < smallCoinCount; i++) {
						enemy.dropItems [index] = smallCoinItemPrefab;
						index++;
				}
		
				for (int i = 0; i < coinCount; i++) {
						enemy.dropItems [index] = coinItemPrefab;
						index++;
				}
		}
	
		/// <summary>
		/// Raises the gold enemy died event.
		/// </summary>
		public void OnGoldEnemyDied ()
		{
				if (!enemySpawner) {
						return;
				}
		
				int enemyCount = enemySpawner.GetSpawnedCount ();
		
				for (int i = 0; i < enemyCount; i++) {
			
						EnemyController enemy = enemySpawner [i];
			
						// Only enemies this blast would kill are processed; their health is not
						// reduced here, they die directly.
						if (enemy.health - goldEnemyDiedDamage <= 0) {
								// Any earlier drop list is replaced by exactly one coin.
								System.Array.Resize (ref enemy.dropItems, 1);
				
								// Rolls 0 to 100 inclusive; with odds 90 about 90 of 101 rolls
								// give a small coin.
								int random = Random.Range (0, 101);
				
								if (random < conRainSmallCoinOdds) {
										enemy.dropItems [0] = smallCoinItemPrefab;
								} else {
										enemy.dropItems [0] = coinItemPrefab;
								}
				
								// Dies at its own position with 4 bullets after a 0.01 second
								// delay, using the delayed Died overload.
								enemy.Died (enemy.transform.position, 4, 0.01f);
						}
				}
		}

		/// <summary>
		/// Calls nest as a counter: rain stays on until every IncCoinRain has a matching
		/// DecCoinRain.
		/// </summary>
		public void IncCoinRain() {
			enableCoinRainCount ++;
		}

		public void DecCoinRain() {
			enableCoinRainCount --;
			// Clamped so extra Dec calls cannot leave the counter negative and require additional
			// Inc calls.
			if (enableCoinRainCount < 0) {
				enableCoinRainCount = 0;
			} 
		}

		public void DisableCoinRain() {
			enableCoinRainCount = 0;
		}

		IEnumerator DoCoinRain ()
		{
				// Runs for the life of the component; the 0.1 second poll keeps the idle loop
				// cheap.
				while (enabled) {
						if (enableCoinRainCount > 0) {
								yield return new WaitForSeconds (Random.Range (coinRainInterval.min, coinRainInterval.max));
								
								// Recomputed each drop so a moved or resized rain area takes
								// effect at once.
								coinRainRangRect = new Rect ();
								
								BoxCollider2D box = coinRainRangObject.GetComponent<BoxCollider2D> ();
								
								// The rect is centred on the object's position and ignores the
								// collider offset and object scale; e.g. x 0, size 4 spans -2 to
								// 2.
								coinRainRangRect.xMin = coinRainRangObject.transform.position.x - box.size.x / 2f;
								coinRainRangRect.xMax = coinRainRangRect.xMin + box.size.x;
								
								coinRainRangRect.yMin = coinRainRangObject.transform.position.y - box.size.y / 2f;
								coinRainRangRect.yMax = coinRainRangRect.yMin + box.size.y;
								
								Vector3 pos;
								pos.x = Random.Range (coinRainRangRect.xMin, coinRainRangRect.xMax);
								pos.y = Random.Range (coinRainRangRect.yMin, coinRainRangRect.yMax);
								pos.z = 0f;
								
								// Here the roll is 0 to 99, so odds 90 give exactly 90 percent
								// small coins.
								GameObject coinPrefab = Random.Range (0, 100) < conRainSmallCoinOdds ? smallCoinItemPrefab : coinItemPrefab;
								
								DropItemBase itemPrefab = coinPrefab.GetComponent<DropItemBase> ();
								
								// Coin rain items fall without the parabola kick.
								DropItemBase item = makeDropItem (coinPrefab, pos, false);
								// The value comes from the prefab's messageParam, not the clone,
								// so scaling never compounds; it must parse as an int.
								int value = (int)(int.Parse (itemPrefab.messageParam) * GameManager.Instance.GetCoinRainAmountLevelValue ());
								item.messageParam = value.ToString ();
						} else {
								yield return new WaitForSeconds (0.1f);
						}
				}
		}
	
		/// <summary>
		/// Makes the drop item.
		/// </summary>
		/// <returns>The drop item.</returns>
		/// <param name="itemPrefab">Item prefab.</param>
		public static DropItemBase makeDropItem (GameObject itemPrefab, Vector3 position, bool parabola = true)
		{
				GameObject gameObj = Instantiate (itemPrefab) as GameObject;
				gameObj.SetActive (true);
		
				// Any given z is overridden so drops always sit at -0.1.
				position.z = -0.1f;
				gameObj.transform.position = position;
				
				if (gameObj.rigidbody2D && parabola) {
						// Random sideways speed in -2..2 and upward speed in 1.5..3.5 throw the
						// item in an arc.
						Vector2 force = new Vector2 (Random.Range (-2f, 2f), Random.Range (1.5f, 3.5f));
						gameObj.rigidbody2D.velocity = force;
						
						if (!gameObj.rigidbody2D.fixedAngle) {
								gameObj.rigidbody2D.angularVelocity = Random.Range (-280, 280);
						}
				}
		
				DropItemBase dropItem = gameObj.GetComponent<DropItemBase> ();
				// Every made item gets Disappear called at once; the prefab must carry a
				// DropItemBase.
				dropItem.Disappear ();
		
				return dropItem;
		}
}

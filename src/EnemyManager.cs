using UnityEngine;

/// <summary>
/// Lives on the level (the game mode object). Spawns the player when none exists, the opening crowd
/// of innocent blocks, and ever larger waves once the game is active.
/// </summary>
public class EnemyManager : MonoBehaviour {
	public static EnemyManager i;

	public EnemySpawner[] enemySpawners;
	public Transform playerPrefab;
	public Vector3 playerSpawnPosition;

	[Header("Waves")]
	public int startEnemies = 4;
	public int enemiesPerLevel = 2;
	public int civiliansPerWave = 2;
	public int shooterLevel = 2;
	public float waveDelay = 2f;
	public float minPlayerDistance = 3f;

	public int enemyLevel;
	public int numEnemies;

	bool spawning;
	bool waveCleared;
	float waveTimer;

	void Awake(){
		i = this;
	}

	/// <summary>
	/// A cleared wave is counted at once; the next one follows waveDelay seconds later.
	/// </summary>
	void Update(){
		if (!spawning || GameMaster.i.isPaused || numEnemies > 0){
			return;
		}
		if (!waveCleared){
			waveCleared = true;
			enemyLevel++;
			waveTimer = 0;
		}
		waveTimer += Time.deltaTime;
		if (waveTimer >= waveDelay){
			waveCleared = false;
			SpawnWave();
		}
	}

	/// <summary>
	/// Level 0: the opening crowd, which roams innocently until the first kill.
	/// </summary>
	public void Initialize(){
		Reset();
		SpawnWave();
	}

	public void StartSpawning(){
		spawning = true;
	}

	public void StopSpawning(){
		spawning = false;
	}

	/// <summary>
	/// Only counts down; the next wave comes in Update, so the wave-complete bonus still sees zero.
	/// </summary>
	public void KillEnemy(){
		if (numEnemies > 0){
			numEnemies--;
		}
	}

	public void Reset(){
		StopSpawning();
		waveCleared = false;
		enemyLevel = 0;
		numEnemies = 0;
	}

	public void SpawnPlayer(){
		Spawn(playerPrefab, playerSpawnPosition);
	}

	/// <summary>
	/// Spawns startEnemies + enemiesPerLevel * enemyLevel enemies, one more of them a shooter for
	/// each level from shooterLevel on, and civiliansPerWave civilians that are not counted.
	/// </summary>
	void SpawnWave(){
		int count = startEnemies + enemiesPerLevel * enemyLevel;
		int shooters = enemyLevel >= shooterLevel ? enemyLevel - shooterLevel + 1 : 0;
		Transform[] enemies = GameMaster.i.enemies;

		for (int n = 0; n < count; n++){
			Spawn(n < shooters ? GameMaster.i.shooter : enemies[Random.Range(0, enemies.Length)], FreePoint());
		}
		numEnemies += count;

		for (int n = 0; n < civiliansPerWave; n++){
			Spawn(GameMaster.i.civilian, FreePoint());
		}
	}

	// Parented to GameMaster so ResetGame clears it and pause messages reach it.
	void Spawn(Transform prefab, Vector3 position){
		position.x = Mathf.Round(position.x);
		position.z = Mathf.Round(position.z);
		Transform t = Instantiate(prefab, position, Quaternion.identity);
		t.parent = GameMaster.i.transform;
	}

	/// <summary>
	/// A random whole cell of a spawner area, away from the player and from other spawned blocks;
	/// after ten tries the last one is taken.
	/// </summary>
	Vector3 FreePoint(){
		Vector3 p = Vector3.zero;
		for (int n = 0; n < 10; n++){
			p = enemySpawners[Random.Range(0, enemySpawners.Length)].RandomPointInBounds();
			p.x = Mathf.Round(p.x);
			p.z = Mathf.Round(p.z);
			if (IsFree(p)){
				break;
			}
		}
		return p;
	}

	bool IsFree(Vector3 p){
		PlayerBlock player = GameMaster.i.player;
		if (player){
			Vector3 offset = player.transform.position - p;
			offset.y = 0;
			if (offset.magnitude < minPlayerDistance){
				return false;
			}
		}
		foreach (Transform child in GameMaster.i.transform){
			if (Mathf.Round(child.position.x) == p.x && Mathf.Round(child.position.z) == p.z){
				return false;
			}
		}
		return true;
	}
}

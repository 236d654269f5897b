/*
 * Runs zombie waves from both screen edges and moves the game through difficulty levels and
 * balance stages. Spawn adds new zombies to the emptier of two side lists, capped per side, while
 * Update pulls each line inward so its front zombie never sits beyond its spawn point. ZombieDead
 * and Swap keep the lists in step with zombies that die or change side. Kills raise the difficulty
 * level, and a stage change saves the stage to Database and crossfades to the stage's background.
 * Start and StartSpawn both run Reset then Initialize before any spawning.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UnityEngine.Random;

public class ZombieSpawn : MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no spawner exists.
    /// </summary>
    public static ZombieSpawn instance = null;

    [SerializeField] private State state = default;
    [SerializeField] private Balance balance = default;

    [SerializeField] private Transform pointL = default;
    [SerializeField] private Transform pointR = default;

    private int kills = default;

    private int score = default;

    private bool spawning = default;

    private int maxZombieL = default;
    private int maxZombieR = default;

    private int currentBalance = default;

    private int currentDifficult = default;

    public float MovementSpeed => movementSpeed;
    private float movementSpeed = default;

    public int CurrentDifficult => currentDifficult;

    public int StartDifficult => balance.properties[currentBalance].startDifficultLevel;

    private float cameraHalfWidth = default;

    private List<GameObject> zombieL = default;
    private List<GameObject> zombieR = default;

    private Player player = default;

    private Coroutine spawn = default;

    private Camera mainCamera = default;

    private void Awake() {
        instance = this;
        mainCamera = Camera.main;

        zombieL = new List<GameObject>();
        zombieR = new List<GameObject>();
    }

    private void OnDestroy() {
        instance = null;
    }

    private void Start() {
        Reset();
        Initialize();

        // Orthographic half-width: size 5 at aspect 1.6 gives 8, placing the spawn points at x =
        // 12 and x = -12.
        cameraHalfWidth = mainCamera.orthographicSize * mainCamera.aspect;

        pointR.position = new Vector3(4f + cameraHalfWidth, pointR.position.y, pointR.position.z);
        pointL.position = new Vector3(-(4f + cameraHalfWidth), pointL.position.y, pointL.position.z);
    }

    private List<KeyValuePair<int, int>> ratios = new List<KeyValuePair<int, int>>();

    private int[] temp = new int[3];

    /// <summary>
    /// Weighted pick that returns an array index by walking the sorted weights and subtracting each
    /// from a random value below their total. Weights [5, 1, 4] sort to 1, 4, 5, so a roll of 0
    /// picks index 1, rolls 1 to 4 pick index 2 and rolls 5 to 9 pick index 0. With all weights 0
    /// the fallback 0 is returned.
    /// </summary>
    private int RatioCalculate(int[] array) {

        ratios.Clear();
        
        for(var i = 0; i < array.Length; i++) {
            ratios.Add(new KeyValuePair<int, int>(i, array[i]));
        }

        ratios = ratios.OrderBy(o => o.Value).ToList();

        var total = 0;

        for(var i = 0; i < ratios.Count; i++) {
            total += ratios[i].Value;
        }

        // The int overload excludes the upper bound, giving 0 to total - 1.
        var random = Range(0, total);

        for(var i = 0; i < ratios.Count; i++) {
            if(random < ratios[i].Value) {
                return ratios[i].Key;
            } else {
                random -= ratios[i].Value;
            }
        }

        return 0;
    }

    public void KillAllZombie() {
        zombieL.Clear();
        zombieR.Clear();
    }

    public void ZombieDead(GameObject obj, int bothDirection, int score) {
        kills++;
        this.score += score;

        // bothDirection 1 means the right-hand list and -1 the left; any other value removes from
        // neither.
        if(bothDirection == 1) {
            zombieR.Remove(obj);
        }

        if(bothDirection == (-1)) {
            zombieL.Remove(obj);
        }

        // The level rises once kills reach its threshold, unless it is already the last level. The
        // count then restarts, and Initialize reloads speed and caps.
        if(kills >= balance.properties[currentBalance].zombieKillToUpLevel[currentDifficult] && currentDifficult < (balance.properties[currentBalance].zombieKillToUpLevel.Length - 1)) {
            currentDifficult++;
            kills = 0;
            Initialize();
        }

        if(score >= balance.properties[currentBalance].conditionToUpBalance && currentBalance < (balance.properties.Length - 1)) {
            currentBalance++;
            Database.instance.Balance = currentBalance;
            // The new background starts fully transparent, and EnvironmentTransition fades it in
            // over the current one.
            targetEnvironment = SmartPool.Spawn(balance.properties[currentBalance].backgrounds[0], Vector3.zero, Quaternion.identity);
            targetEnvironmentSprite = targetEnvironment.GetComponentsInChildren<SpriteRenderer>();

            for(var i = 0; i < targetEnvironmentSprite.Length; i++) {
                targetEnvironmentSprite[i].color = new Color(targetEnvironmentSprite[i].color.r, targetEnvironmentSprite[i].color.g, targetEnvironmentSprite[i].color.b, 0f);
            }
            StartCoroutine(EnvironmentTransition());
        }
    }

    private void Reset() {
        zombieL.Clear();
        zombieR.Clear();

        kills = score = 0;

        player = FindObjectOfType<Player>();

        // The stage is restored from Database, and the difficulty restarts at that stage's
        // starting level.
        currentBalance = Database.instance.Balance;
        currentDifficult = balance.properties[currentBalance].startDifficultLevel;

        if(currentEnvironment != null) {
            SmartPool.Despawn(currentEnvironment);
        }

        // Despawning first keeps a single background, and the fresh one is set fully opaque.
        currentEnvironment = SmartPool.Spawn(balance.properties[currentBalance].backgrounds[0], Vector3.zero, Quaternion.identity);
        currentEnvironmentSprite = currentEnvironment.GetComponentsInChildren<SpriteRenderer>();

        for(var i = 0; i < currentEnvironmentSprite.Length; i++) {
            currentEnvironmentSprite[i].color = new Color(currentEnvironmentSprite[i].color.r, currentEnvironmentSprite[i].color.g, currentEnvironmentSprite[i].color.b, 1f);
        }
    }

    private void Initialize() {
        movementSpeed = state.properties[currentDifficult].zombieMovementSpeed;
        // The odd zombie of the limit goes right: 7 gives 3 left and 4 right.
        maxZombieL = state.properties[currentDifficult].zombieTotalLimit / 2;
        maxZombieR = state.properties[currentDifficult].zombieTotalLimit - maxZombieL;
    }

    public void StartSpawn() {
        Reset();
        Initialize();
        NextSpawn();
    }

    public void NextSpawn() {
        spawning = true;
        spawn = StartCoroutine(Spawn());
    }

    public void StopSpawn() {
        spawning = false;
        // spawn holds the coroutine started by NextSpawn, so StopSpawn needs an earlier NextSpawn.
        StopCoroutine(spawn);
    }

    private GameObject targetEnvironment = default;

    private GameObject currentEnvironment = default;

    private SpriteRenderer[] targetEnvironmentSprite = default;

    private SpriteRenderer[] currentEnvironmentSprite = default;

    private IEnumerator EnvironmentTransition() {
        var alpha = 0f;
        // Looping to the longer array, with a guard on each index, lets backgrounds with different
        // sprite counts fade together.
        var limit = currentEnvironmentSprite.Length > targetEnvironmentSprite.Length ? currentEnvironmentSprite.Length : targetEnvironmentSprite.Length;

        while(alpha != 1f) {
            // Alpha grows by half per second, so the crossfade takes about 2 seconds. Clamp01
            // makes it land exactly on 1, which ends the loop.
            alpha += Time.deltaTime / 2f;
            alpha = Mathf.Clamp01(alpha);

            for(var i = 0; i < limit; i++) {
                if(i < targetEnvironmentSprite.Length) {
                    targetEnvironmentSprite[i].color = new Color(targetEnvironmentSprite[i].color.r, targetEnvironmentSprite[i].color.g, targetEnvironmentSprite[i].color.b, alpha);
                }

                if(i < currentEnvironmentSprite.Length) {
                    currentEnvironmentSprite[i].color = new Color(currentEnvironmentSprite[i].color.r, currentEnvironmentSprite[i].color.g, currentEnvironmentSprite[i].color.b, 1f - alpha);
                }
            }
            yield return null;
        }

        // The faded-out background goes back to the pool, and the new one becomes current for the
        // next Reset or transition.
        SmartPool.Despawn(currentEnvironment);
        currentEnvironment = targetEnvironment;
        currentEnvironmentSprite = targetEnvironmentSprite;
    }

    private void Update() {
        if(spawning == false) {
            return;
        }

        if(zombieL.Count > 0) {
            // Index 0 is the front of the line. If it sits beyond pointL, the whole line shifts
            // right by the gap, so the spacing inside the line is kept.
            if(zombieL[0].transform.position.x < pointL.position.x) {
                var offset = pointL.position.x - zombieL[0].transform.position.x;

                for(var i = 0; i < zombieL.Count; i++) {
                    zombieL[i].transform.position += Vector3.right * offset;
                }
            }
        }

        if(zombieR.Count > 0) {
            if(zombieR[0].transform.position.x > pointR.position.x) {
                var offset = zombieR[0].transform.position.x - pointR.position.x;

                for(var i = 0; i < zombieR.Count; i++) {
                    zombieR[i].transform.position -= Vector3.right * offset;
                }
            }
        }
    }

    /// <summary>
    /// direction 1 moves a zombie from the right list to the front of the left one, and -1 does the
    /// reverse.
    /// </summary>
    public void Swap(GameObject obj, int direction) {
        if(direction == 1) {
            zombieR.Remove(obj);
            zombieL.Insert(0, obj);
        }

        if(direction == (-1)) {
            zombieL.Remove(obj);
            zombieR.Insert(0, obj);
        }
    }

    private IEnumerator Spawn() {
        while(true) {
            var spawnRate = state.properties[currentDifficult].zombieSpawnRate;
            var zombieLength = Range(state.properties[currentDifficult].minZombieLength, state.properties[currentDifficult].maxZombieLength);

            var spawnTimeTotal = Range(state.properties[currentDifficult].minSpawnTimeTotal, state.properties[currentDifficult].maxSpawnTimeTotal);
            var zombieSpawnRate = Range(state.properties[currentDifficult].minZombieSpawnRate, state.properties[currentDifficult].maxZombieSpawnRate);

            var zombieLeft = zombieLength;

            // A full side spawns nothing and zombieLeft stays unchanged, so the wave waits one
            // interval and tries again.
            while(zombieLeft > 0) {
                var index = RatioCalculate(spawnRate);

                // New zombies go to the side with fewer; ties go left.
                if(zombieL.Count > zombieR.Count) {
                    if(zombieR.Count < maxZombieR) {
                        var position = Vector3.zero;

                        // If the side is empty, or the last zombie is already inside the camera's
                        // right edge, the new one starts at pointR. Otherwise it is placed behind
                        // the last one by the distance it walks in one interval: 6 s over 3
                        // zombies at speed 1.5 gives 3 units. The left side mirrors this.
                        if(zombieR.Count == 0 || zombieR[zombieR.Count - 1].transform.position.x < (mainCamera.transform.position.x + cameraHalfWidth)) {
                            position = pointR.position;
                        } else {
                            position = new Vector3(zombieR[zombieR.Count - 1].transform.position.x + ((spawnTimeTotal / zombieLength) * movementSpeed), pointR.position.y, pointR.position.z);
                        }

                        var obj = SmartPool.Spawn(state.zombies[index], position, Quaternion.identity);
                        zombieR.Add(obj);
                        zombieLeft--;
                    }
                } else {
                    if(zombieL.Count < maxZombieL) {
                        var position = Vector3.zero;

                        if(zombieL.Count == 0 || zombieL[zombieL.Count - 1].transform.position.x > (mainCamera.transform.position.x - cameraHalfWidth)) {
                            position = pointL.position;
                        } else {
                            position = new Vector3(zombieL[zombieL.Count - 1].transform.position.x - ((spawnTimeTotal / zombieLength) * movementSpeed), pointL.position.y, pointL.position.z);
                        }

                        var obj = SmartPool.Spawn(state.zombies[index], position, Quaternion.identity);
                        zombieL.Add(obj);
                        zombieLeft--;
                    }
                }

                // Each zombie of a wave waits spawnTimeTotal / zombieLength, and a pause of
                // zombieSpawnRate separates waves.
                yield return new WaitForSeconds(spawnTimeTotal / zombieLength);
            }

            yield return new WaitForSeconds(zombieSpawnRate);
        }
    }
}

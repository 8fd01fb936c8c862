/*
 * Runs zombie waves in an endless loop. Awake fills the object pool through SpawnPool, and Start
 * caches the wait objects and starts SpawnController. Each wave raises the wave number, applies
 * that day's settings, then takes pooled zombies and places them at random viable points of the
 * current SpawnTrigger: one large burst, then smaller ones. Each zombie gets a class picked by
 * weight from the classes unlocked so far, with health and damage that grow with the wave.
 * enemyDie returns zombies to the pool and sets the flag that lets the loop start the next wave,
 * while RespawnLogic moves flagged zombies to fresh points every few seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

using MovementEffects;

using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
/// <summary>
/// This class acts as the manager for zombie spawning as well as the managing the waves of zombies. 
/// </summary>
public class SpawnManager : MonoBehaviour {
    /// <summary>
    /// When false, Awake skips pool generation and Start never launches the wave loop.
    /// </summary>
    [TabAttribute(TabEnum.First)] public ObscuredBool spawn = false;
    [TabAttribute(TabEnum.First)]
    public List<SpawnTrigger> triggers;
    [TabAttribute(TabEnum.First)]
    public SpawnTrigger currentTrigger;
    [TabAttribute(TabEnum.First)] public GameObject DayGO;

    [TabAttribute(TabEnum.First)] public List<Text> daysTexts;

    [TabAttribute(TabEnum.Second)] public List<GameObject> enemies;
    /// <summary>
    /// Kept parallel to enemies, with the same index for the same zombie; both lists are added to
    /// in SpawnEnemy and removed from in enemyDie. The respawn checks index this list by
    /// enemies.Count, so the two must stay the same length.
    /// </summary>
    public List<AIController> enemiesController;
    [TabAttribute(TabEnum.Second)] public GameObject enemyHolder;


    [TabAttribute(TabEnum.Second)] public LayerMask searchLayer;

    [TabAttribute(TabEnum.Second)] public RuntimeAnimatorController walkerAnimation;
    [TabAttribute(TabEnum.Second)] public RuntimeAnimatorController JuggAnimation;

    //The number of the zombie per wave
    [TabAttribute(TabEnum.Third)] public ObscuredInt amountToSpawn = 20;
    /// <summary>
    /// Copy of amountToSpawn taken at the start of each wave. The spawn loop and enemyDie compare
    /// against this copy, so a change to amountToSpawn mid-wave only affects the next wave.
    /// </summary>
    [TabAttribute(TabEnum.Third)] public ObscuredInt waveAmountToSpawn = 0;
    [TabAttribute(TabEnum.Third)] private ObscuredInt currentSpawnAmount = 0;
    [TabAttribute(TabEnum.Third)] public ObscuredFloat spawnWaitTime;
    [TabAttribute(TabEnum.Third)] public ObscuredFloat respawnCheckTime = 5f;
    /// <summary>
    /// Deaths in the current wave only, reset to 0 by initSpawnValues.
    /// </summary>
    [TabAttribute(TabEnum.Third)] public ObscuredInt enemyDead = 0;

    [TabAttribute(TabEnum.Third)] public ObscuredInt amountSpawned = 0;
    [TabAttribute(TabEnum.Third)] public ObscuredInt wave = 0;
    [TabAttribute(TabEnum.Third)] public ObscuredFloat spawnSwitchTime = 10f;
    /// <summary>
    /// Only grows. A class is appended in the wave equal to its spawnWave, and the order of
    /// appending sets the order of the weight bands in PickZombieType.
    /// </summary>
    [TabAttribute(TabEnum.Four)]
    public List<SpawnTypeInfo> spawnable;
    //spawnable weight list to pick from
    [TabAttribute(TabEnum.Four)] private ObscuredInt spawnInfoIndex = 0;
    /// <summary>
    /// Consumed in order through spawnInfoIndex. The index only advances when an entry's day
    /// matches the wave, so an entry whose day is never reached holds back every entry after it.
    /// </summary>
    [TabAttribute(TabEnum.Four)]
    public List<LevelSpawnInfo> levelSpawnableInfo;
    //Info about each wave go here
    [TabAttribute(TabEnum.Four)] public SpawnTypeInfo walkerInfo;
    [TabAttribute(TabEnum.Four)] public SpawnTypeInfo joggerInfo;
    [TabAttribute(TabEnum.Four)] public SpawnTypeInfo runnerInfo;
    [TabAttribute(TabEnum.Four)] public SpawnTypeInfo sprinterInfo;
    [TabAttribute(TabEnum.Four)]
    private ObscuredInt baseZombieHealth = 100;
    [TabAttribute(TabEnum.Four)]
    private ObscuredInt baseZombieDamge = 30;
    
    /// <summary>
    /// Taken from the same GameObject in Awake, so a SpawnPool must sit beside this component.
    /// </summary>
    private SpawnPool _poolManager;
    /// <summary>
    /// Singleton instance of spawner
    /// </summary>
    private static SpawnManager instance;



    private Transform player;

    /// <summary>
    /// Set by enemyDie when the wave is cleared, polled by waitForAllZombie, and cleared again by
    /// initSpawnValues.
    /// </summary>
    ObscuredBool restartSpawn = false;
    /// <summary>
    /// Game player for XP sharing
    /// </summary>
    GamePlayer _gmPlayer;

    /// <summary>
    /// The wait objects are built once in Start from the inspector values, so changing
    /// spawnWaitTime, spawnSwitchTime or respawnCheckTime afterwards has no effect.
    /// </summary>
    WaitForSeconds firstWaitTime;

    WaitForSeconds spawSwitchTime;

    WaitForSeconds SwitchTime;

    WaitForSeconds respawnWaitTime;

    WaitUntil waitForAllZombie;

    /// <summary>
    /// Totals across every wave; unlike enemyDead these are only reset in Awake.
    /// </summary>
    ObscuredInt deadZombie;
    ObscuredInt headShotZombie;
    void Awake() {
        // Stored in Awake so that SpawnTrigger collision callbacks can reach the manager through
        // getInstance; a second SpawnManager would overwrite it.
        instance = this;
        enemies = new List<GameObject>();
        enemiesController = new List<AIController>();
        _poolManager = GetComponent<SpawnPool>();
        if (spawn) {
            deadZombie = 0;
            headShotZombie = 0;
            _poolManager.generateZombies();
        }
    }
    
    private void Start() {
        // A value of 2 makes Unity wait for every second vertical blank before presenting a frame.
        QualitySettings.vSyncCount = 2;
        firstWaitTime = new WaitForSeconds(spawnWaitTime);

        spawSwitchTime = new WaitForSeconds(spawnSwitchTime);

        SwitchTime = new WaitForSeconds(spawnWaitTime);
       
        respawnWaitTime = new WaitForSeconds(respawnCheckTime);

        // The lambda reads the field each time it is polled, so a later assignment in enemyDie
        // releases the wait.
        waitForAllZombie = new WaitUntil(() => restartSpawn);

        if (spawn)
        {
            StartCoroutine("SpawnController");
        }
    }


    /// <summary>
    /// This method is called by the ai controller when an enemy has died
    /// </summary>
    /// <param name="_enemyGO"></param>
    public void enemyDie(GameObject _enemyGO) {
        // Hands the object back to the pool before it is dropped from the tracking lists.
        _poolManager.setAvailable(_enemyGO);
        enemies.Remove(_enemyGO);
        enemiesController.Remove(_enemyGO.GetComponent<AIController>());
        enemyDead++;
        // Uses equality against the wave size, so with 20 zombies the 20th death ends the wave.
        // Further deaths in the same wave cannot trigger it again.
        if(enemyDead == waveAmountToSpawn) {
            enemies.Clear();
            enemiesController.Clear();
            restartSpawn = true;
        }
    }
    /// <summary>
    /// set as target of zmbies. Also pass target to all triggers
    /// </summary>
    /// <param name="_player"></param>
    public void setTarget(Transform _player) {
        // The zombie target is the player's second child. enemyDied later reaches GamePlayer
        // through player.parent, so this child must sit directly under the object that holds
        // GamePlayer.
        player = _player.GetChild(1);
        for (int i = 0; i < triggers.Count; i++) {
            triggers[i].setTarget(_player.GetChild(1));
        }
    }

    /// <summary>
    /// Shows the current day in the wave UI
    /// </summary>
    /// <returns></returns>
    IEnumerator<float> HandleUI() {
        for (int i = 0; i < daysTexts.Count; i++) {
            daysTexts[i].text = (wave).ToString();
        }
        if (!DayGO.activeInHierarchy) {
            DayGO.SetActive(true);
        }
        else {
            DayGO.GetComponent<Animator>().SetBool("SlideOut", true);
        }
        yield return Timing.WaitForSeconds(2.5f);
        DayGO.GetComponent<Animator>().SetBool("SlideOut", false);
    }

    /// <summary>
    /// Is called after an enemy has been killed.
    /// </summary>
    /// <param name="hitType">can be head or body shot</param>
    public void enemyDied(HitType hitType) {
        // Looked up lazily on the first kill, which requires setTarget to have run already.
        if (_gmPlayer == null) {
            _gmPlayer = player.parent.GetComponent<GamePlayer>();
        }
        _gmPlayer.AddPlayerXP(hitType); //Add xp after killign a zombie on the level

        deadZombie++;

        if(hitType == HitType.HEAD)
        {
            headShotZombie++;
        }
    }

    /// <summary>
    /// Get the overall zombie kill count after entire play through
    /// </summary>
    /// <returns></returns>
    public int getAllDeadZombie() {
        return deadZombie;
    }

    /// <summary>
    /// Gets the amount of zombie that have been killed with a headshot
    /// </summary>
    /// <returns></returns>
    public int getHeadShotZombie() {
        return headShotZombie;
    }

    #region SpawnConditions

    /// <summary>
    /// Once wave reaches a class's spawnWave the class stays unlocked, because wave only increases.
    /// </summary>
    bool canSpawnWalker() {
        return wave >= walkerInfo.spawnWave;
    }

    bool canSpawnJogger() {
        return wave >= joggerInfo.spawnWave;
    }

    bool canSpawnRunner() {
        return wave >= runnerInfo.spawnWave;
    }

    bool canSpawnSprinter() {
        return wave >= sprinterInfo.spawnWave;
    }

    #endregion

    #region SpecifiedZombieCreation
    /// <summary>
    /// Builds a walker with fixed ranges. Integer Random.Range excludes the maximum, so walkType
    /// here is 1 to 7; wave 1 always gives 70 health and 20 damage.
    /// </summary>
    ZombieType CreateWalker() {
        ZombieType zom = new ZombieType();
        zom._runTimeAnim = walkerAnimation;
        zom.walkType = Random.Range(1, 8);
        zom.speed = Random.Range(1.8f, 2.9f);
        // Example for wave 3: Random.Range(80 + (3 - 20), 70 + 60) is Range(63, 130), which gives
        // 63 to 129.
        zom.healthPoint = wave == 1 ? 70 : Random.Range(80 + (wave - 20), 70 + wave * 20);
        zom.damagePoint = wave == 1 ? 20 : Random.Range(35 + (int)(wave * 2f), 35 + (int)(wave - 2f));
        zom.hitRate = 3f;
        zom.playerTarget = player;
        zom.zombieClass = ZombieClass.Walker;
        return zom;
    }

    ZombieType CreateJogger() {
        ZombieType zom = new ZombieType();
        zom._runTimeAnim = walkerAnimation;
        zom.walkType = Random.Range(1, 6);
        zom.speed = Random.Range(2.9f, 3.7f);
        zom.healthPoint = wave == 1 ? 70 : Random.Range(80 + (wave - 20), 70 + wave * 20);
        zom.damagePoint = wave == 1 ? 20 : Random.Range(35 + (int)(wave * 2f), 35 + (int)(wave - 2f));
        zom.hitRate = 3f;
        zom.playerTarget = player;
        zom.zombieClass = ZombieClass.Jogger;
        return zom;
    }

    ZombieType CreateRunner() {
        ZombieType zom = new ZombieType();
        zom._runTimeAnim = walkerAnimation;
        zom.walkType = Random.Range(1, 4);
        zom.speed = Random.Range(3.75f, 4.65f);
        // Example for wave 3: Range(80 + 40, 130) is Range(120, 130), which gives 120 to 129.
        zom.healthPoint = wave == 1 ? 70 : Random.Range(80 + (wave - 1) *  20, 70 + wave * 20);
        zom.damagePoint = wave == 1 ? 20 : Random.Range(35 + (int)(wave * 2f), 35 + (int)(wave - 2f));
        zom.hitRate = 3f;
        zom.playerTarget = player;
        zom.zombieClass = ZombieClass.Runner;
        return zom;
    }

    ZombieType CreateSprinter() {
        ZombieType zom = new ZombieType();
        zom._runTimeAnim = walkerAnimation;
        zom.walkType = Random.Range(1, 3);
        zom.speed = Random.Range(4.9f, 5.85f);
        zom.healthPoint = wave == 1 ? 70 : Random.Range(80 + (wave - 1) * 20, 70 + wave * 20);
        zom.damagePoint = wave == 1 ? 20 : Random.Range(35 + (int)(wave * 2f), 35 + (int)(wave - 2f));
        zom.hitRate = 3f;
        zom.playerTarget = player;
        zom.zombieClass = ZombieClass.Sprinter;
        return zom;
    }
    #endregion

    /// <summary>
    /// Sums the weights of the spawnable zombies before index j. With the "add" option index j is included too
    /// </summary>
    /// <param name="j"></param>
    /// <param name="add"></param>
    /// <returns></returns>
    int addSpawnableRange(int j, bool add) {
        int sum = 0;
        if (!add) {
            for (int i = 0; i < j; i++) {
                sum += spawnable[i].weight;
            }
        }
        else {
            for (int i = 0; i <= j; i++) {
                sum += spawnable[i].weight;
            }
        }
        return sum;
    }

    /// <summary>
    /// Constructor of zombie for run time
    /// </summary>
    /// <param name="_zomType">the class of zombie to create</param>
    /// <returns></returns>
    ZombieType CreateZombieType(ZombieClass _zomType)
    {
        // The class only decides gait and speed. Health and damage come from the base values that
        // rephreshSpawnInfo updates for the current day.
        ZombieType zom = new ZombieType();
        zom._runTimeAnim = walkerAnimation;
        switch (_zomType)
        {
            case ZombieClass.Walker:
                zom.zombieClass = ZombieClass.Walker;
                zom.walkType = Random.Range(1, 8);
                zom.speed = Random.Range(1.8f, 2.9f);
                break;
            case ZombieClass.Jogger:
                zom.zombieClass = ZombieClass.Jogger;
                zom.walkType = Random.Range(1, 6);
                zom.speed = Random.Range(2.9f, 3.7f);
                break;
            case ZombieClass.Runner:
                zom.zombieClass = ZombieClass.Runner;
                zom.walkType = Random.Range(1, 4);
                zom.speed = Random.Range(3.7f, 4.7f);
                break;
            case ZombieClass.Sprinter:
                zom.zombieClass = ZombieClass.Sprinter;
                zom.walkType = Random.Range(1, 3);
                zom.speed = Random.Range(5f, 6f);
                break;
            default:
                break;
        }

        // Example with base 100 at wave 3: Range(100 + 40, 100 + 80) is Range(140, 180), which
        // gives 140 to 179. Wave 1 gives exactly the base value.
        zom.healthPoint = wave == 1 ? baseZombieHealth : Random.Range((baseZombieHealth) + ((wave-1) * 20), (baseZombieHealth) + ((wave+1) * 20));
        // Example with base 30 at wave 3: Range(30 + 1, 30 + 6) is Range(31, 36), which gives 31
        // to 35.
        zom.damagePoint = wave == 1 ? baseZombieDamge : Random.Range(baseZombieDamge + (int)(wave - 2f), baseZombieDamge + (int)(wave * 2f));
        zom.hitRate = 3f;
        zom.playerTarget = player;
        return zom;
    }

    #region SpawnPointRefresh
    /// <summary>
    /// Rephresh the zombie weight array
    /// </summary>
    void rephreshSpawnable()
    {
        // Runs right after wave is incremented, so wave is at least 1 here. Each class is added
        // once, in the wave that equals its spawnWave.
        if (wave == walkerInfo.spawnWave)
        {
            spawnable.Add(walkerInfo);
        }
        if (wave == joggerInfo.spawnWave)
        {
            spawnable.Add(joggerInfo);
        }
        if (wave == runnerInfo.spawnWave)
        {
            spawnable.Add(runnerInfo);
        }
        if (wave == sprinterInfo.spawnWave)
        {
            spawnable.Add(sprinterInfo);
        }
    }

    /// <summary>
    /// Rephreshes the spawn info base on level
    /// </summary>
    void rephreshSpawnInfo() {
        // Once every entry has been applied, the last values applied stay in force.
        if (spawnInfoIndex > levelSpawnableInfo.Count - 1) {
            return;
        }
        // Only the entry at the current index is checked, so at most one entry applies per wave.
        if(levelSpawnableInfo[spawnInfoIndex].day == wave) {
            walkerInfo.weight = levelSpawnableInfo[spawnInfoIndex].walkerWeight;
            joggerInfo.weight = levelSpawnableInfo[spawnInfoIndex].joggerWeight;
            runnerInfo.weight = levelSpawnableInfo[spawnInfoIndex].runnerWeight;
            sprinterInfo.weight = levelSpawnableInfo[spawnInfoIndex].sprinterWeight;
            // This runs before initSpawnValues copies amountToSpawn into waveAmountToSpawn, so the
            // new count applies to this same wave.
            amountToSpawn = levelSpawnableInfo[spawnInfoIndex].amountToSpawn;
            baseZombieHealth = levelSpawnableInfo[spawnInfoIndex].baseHealth;
            baseZombieDamge = levelSpawnableInfo[spawnInfoIndex].baseDamage;
            spawnInfoIndex++;
        }
    }
    #endregion
    /// <summary>
    /// Pick zombie based on weighted value
    /// </summary>
    /// <param name="weight"></param>
    /// <returns></returns>
    ZombieClass PickZombieType(int weight)
    {
        // chance runs from 0 to weight inclusive. Each entry's band starts at the sum of the
        // weights before it. Example with weights [5, 3] and weight 8: chance 0 to 5 gives entry
        // 0; 6 to 8 gives entry 1, because the shared value 5 is taken first and the loop breaks.
        // If no band matches, Walker is returned.
        ZombieClass zombie = ZombieClass.Walker;
        int chance = Random.Range(0, weight + 1);
        for (int i = 0; i < spawnable.Count; i++)
        {
            int low = (i == 0) ? 0 : addSpawnableRange(i, false);
            int high = addSpawnableRange(i, true) + 1;
            if (chance >= low && chance < high)
            {
                zombie = spawnable[i].zomClass;
                break;
            }
        }
        return zombie;
    }

    /// <summary>
    /// Create a zombie for the zombie type
    /// </summary>
    /// <returns></returns>
    ZombieType createZombie()
    {
        // Only classes already unlocked for this wave add their weight to the range passed to the
        // picker.
        int WeightRange = 0;
        int walkerWeight = canSpawnWalker() ? walkerInfo.weight : 0;
        int joggerWeight = canSpawnJogger() ? joggerInfo.weight : 0;
        int runnerWeight = canSpawnRunner() ? runnerInfo.weight : 0;
        int sprinterWeight = canSpawnSprinter() ? sprinterInfo.weight : 0;
        WeightRange = walkerWeight + joggerWeight + runnerWeight + sprinterWeight;
        ZombieClass zclass = PickZombieType(WeightRange);
        return CreateZombieType(PickZombieType(WeightRange));
    }
    
    /// <summary>
    /// Initiates values for new spawn process
    /// </summary>
    void initSpawnValues()
    {
        // wave must be incremented before both refresh calls, because each compares against the
        // new wave. The day settings must also be applied before amountToSpawn is copied.
        wave++;
        rephreshSpawnInfo();
        rephreshSpawnable();
        restartSpawn = false;
        amountSpawned = 0;
        enemyDead = 0;
        waveAmountToSpawn = amountToSpawn;
        Timing.RunCoroutine(HandleUI(), Segment.LateUpdate);
        // Marks every pooled zombie as available again before the new wave draws from the pool.
        _poolManager.ResetPool();
        enemies.Clear();
        enemiesController.Clear();
    }
    /// <summary>
    /// Attempts a respawn of all zombies
    /// </summary>
    public void RespawnAllZombie() {
        // SetViablePoints must run before getRandomPoint, because the trigger picks only from the
        // list it builds.
        if (currentTrigger == null) {
            findClosetTrigger();
        }
        currentTrigger.SetViablePoints();
        for (int i = 0; i < enemies.Count; i++) {
            Respawn(enemies[i].GetComponent<AIController>());
        }
    }

    /// <summary>
    /// Respawn a specifiec zombie
    /// </summary>
    /// <param name="zmb"></param>
    public void Respawn(AIController zmb) {
        // Relies on the caller having set currentTrigger and refreshed its viable points.
        Vector3 newPosition = currentTrigger.getRandomPoint();
        zmb.setupNewPosition(newPosition);
    }

    /// <summary>
    /// Example with 20 zombies: the first burst is (int)(20 * 0.55) = 11. Later bursts take 40% of
    /// the remainder, with a minimum of 1: 3, 2, 1, 1, 1, 1, for a total of 20. When the pool runs
    /// dry, SpawnEnemy does not count the missed zombie, so the loop keeps retrying after each
    /// SwitchTime.
    /// </summary>
    IEnumerator SpawnController() {
        // Started once and runs alongside the wave loop for the life of the object.
        StartCoroutine("RespawnLogic");
        while (true)
        {
            initSpawnValues();
            yield return firstWaitTime;


            //Spawn half first
            SpawnLogic(Mathf.Max(1, (int)(waveAmountToSpawn * 0.55f)));
            yield return spawSwitchTime;

            //Wait a bit before spawning more
            while (true) {
               // Checked before each wait as well as after each burst, so the loop leaves as soon
               // as the wave's full count is out.
               if (amountSpawned == waveAmountToSpawn)
               {
                    break;
               }
               yield return SwitchTime;

               //Spawn in smaller bursts
               SpawnLogic(Mathf.Max(1,(int)((waveAmountToSpawn - amountSpawned) * 0.4f)));
               if (amountSpawned == waveAmountToSpawn) {
                   break;
               }
                yield return null;
            }

            //Wait until all zombies are dead to move to next wave
            yield return waitForAllZombie;
        }
    }

    /// <summary>
    /// Housekeeping and Zombie respawn
    /// </summary>
    /// <returns></returns>
    IEnumerator RespawnLogic() {
        // Checks for stuck zombies every respawnCheckTime seconds.
        while (true)
        {
            yield return respawnWaitTime;
            RespawnBlockedZombie();
            yield return null;
        }
    }

    /// <summary>
    /// Attempts a respawn of blocked zombies
    /// </summary>
    public void RespawnBlockedZombie()
    {
        // Returns early so that no trigger lookup or viable-point scan happens when no zombie is
        // flagged.
        if (!HasAItoSpawn())
        {
            return;
        }

        if (currentTrigger == null)
        {
            findClosetTrigger();
        }

        currentTrigger.SetViablePoints();
        for (int i = 0; i < enemies.Count; i++)
        {
            // Iterates by enemies.Count but indexes enemiesController, which depends on the two
            // lists staying parallel.
            if (enemiesController[i]._shouldRespawn())
            {
                Respawn(enemiesController[i]);
            }
        }
    }

    bool HasAItoSpawn()
    {
        for(int i = 0; i < enemies.Count; i++)
        {
            if (enemiesController[i]._shouldRespawn())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Spawn an enemy from the pool
    /// </summary>
    void SpawnEnemy() {
        // The point is chosen before the pool is checked, so the trigger's viable points must
        // already be set.
        Vector3 spawnPoint = currentTrigger.getRandomPoint();
        GameObject zombieGO = _poolManager.getAvailableZombie_();
        // If the pool is empty, nothing is added to the lists and amountSpawned is left unchanged.
        if (zombieGO == null) {
            return;
        }
        zombieGO.transform.position = spawnPoint;
        AIController zombieController = zombieGO.GetComponent<AIController>();
        zombieGO.transform.parent = enemyHolder.transform;
        enemies.Add(zombieGO);
        enemiesController.Add(zombieGO.GetComponent<AIController>());
        amountSpawned++;
        // Each zombie gets freshly rolled stats after it is placed and registered.
        zombieController.SetZombieInfo(createZombie());
    }

    /// <summary>
    /// Determines how many ai to spawn at one location
    /// </summary>
    /// <param name="amount"></param>
    void SpawnLogic(int amount) {
        // Every zombie in one burst is placed at a point of the same trigger.
        currentSpawnAmount = amount;
        if (currentTrigger == null)
        {
            findClosetTrigger();
        }
        currentTrigger.SetViablePoints();
        for (int i = 0; i < currentSpawnAmount; i++) {
            SpawnEnemy();
        }
    }

    /// <summary>
    /// Set the spawn point manager as active
    /// </summary>
    /// <param name="_trigger"></param>
    public void setAsCurrent(SpawnTrigger _trigger) {
        // Called from SpawnTrigger when the Player-tagged collider enters it.
        currentTrigger = _trigger;
    }





    /// <summary>
    /// Called when you exit a trigger
    /// </summary>
    /// <param name="_trigger">spawn trigger to remove</param>
    public void removeTriger(SpawnTrigger _trigger) {
        // Only clears the reference when leaving the active trigger. Leaving an old trigger after
        // entering a new one keeps the new one.
        if (currentTrigger == _trigger) {
            currentTrigger = null;
        }
    }

    /// <summary>
    /// Measures from the player to the nearest point on each trigger collider's bounds, which is 0
    /// while the player is inside. Requires player to have been set by setTarget.
    /// </summary>
    void findClosetTrigger() {
        float distance = Mathf.Infinity;
        int target = -1;
        for(int i = 0; i < triggers.Count; i++)
        {
            Vector3 closetPoint = triggers[i].GetComponent<Collider>().ClosestPointOnBounds(player.position);
            float distanceFromPlayer = Vector3.Distance(closetPoint, player.position);
            if (distanceFromPlayer < distance) {
                distance = distanceFromPlayer;
                target = i;
            }
        }
        // The comparison is strict, so among equal distances the first trigger in the list wins.
        currentTrigger = triggers[target];
    }

    /// <summary>
    /// returns the singleton instance of the spawner
    /// </summary>
    /// <returns></returns>
    public static SpawnManager getInstance() {
        // Returns whichever SpawnManager ran Awake most recently.
        return instance;
    }
}

/*
 * Runs the zombie game mode: it darkens the scene's lighting and, on the master client only,
 * spawns zombies in waves and serves AI requests from a shared queue. Zombies call Request, which
 * lets each zombie hold at most one queued request; ActionManager drains up to ten per pass
 * through ProcessRequest, which sets the sender's destination and attack target and then clears
 * its flag so it can ask again. WaveManager spawns fifteen zombies into allZombies and waits until
 * RemoveZombie has emptied that list before the next wave. HostChanged rebuilds this state from
 * the scene when a new master takes over.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;

[Serializable]
public class ZombieManager : MonoBehaviour
{
    public virtual void HostChanged()
    {
        // Rebuilt from the scene rather than kept, so the list holds every existing zombie whoever
        // spawned it.
        allZombies = new System.Collections.Generic.List<BaseAI>();
        foreach (BaseAI zombie in (BaseAI[])UnityEngine.Object.FindObjectsOfType(typeof(BaseAI)))
        {
            zombie.RefreshControl();
            // Queued through the zombie's own zombieManager reference; Request drops it if that
            // zombie's waitingForUpdate flag is still set.
            zombie.zombieManager.Request(new ActionRequest(zombie, AIAction.PathfindingUpdate));
            zombie.StartCoroutine_Auto(zombie.SlowUpdate());
            allZombies.Add(zombie);
        }
        // StartZombies keeps the list built here, as it only creates one when allZombies is null.
        StartZombies();
    }

    public ZombieManager()
    {
        startDelay = 5f;
    }

    public virtual void StartZombies()
    {
        if (allZombies == null)
        {
            allZombies = new System.Collections.Generic.List<BaseAI>();
        }
        gameRules = (GameRules)(UnityEngine.Object.FindObjectOfType(typeof(GameRules)));
        gameSetup = (GameSetup)(GetComponent(typeof(GameSetup)));
        photonView = PhotonView.Get(this);
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color(0f, 0f, 0f);
        RenderSettings.fogDensity = 0.01f;
        // Needs a GameRules object in the scene, found a few lines above.
        RenderSettings.skybox = gameRules.zombieSkybox;
        RenderSettings.ambientLight = new Color(0f, 0f, 0f, 1f);
        // Needs a scene object named exactly "Directional light" that carries a Light component.
        Light light = (Light)(GameObject.Find("Directional light").GetComponent(typeof(Light)));
        light.color = new Color(1f, 1f, 1f, 1f);
        light.intensity = 0.125f;
        light.shadowStrength = 0.75f;
        light.shadows = LightShadows.None;
        (light.transform).eulerAngles = new Vector3(40f, 165f, 0f);
        // Made on every client, and kept, so a new host's HostChanged can queue requests before calling here.
        if (eventQueue == null)
            eventQueue = new System.Collections.Generic.Queue<ActionRequest>();
        // Other clients stop here, so only the master client spawns zombies and serves the queue.
        if (!(PhotonNetwork.isMasterClient))
        {
            return;
        }
        // Found before ActionManager's first pass, which runs at once and may already serve a new host's queue.
        pathfindingWaypoints = ((ZombiePathfindingWaypoint[])(UnityEngine.Object.FindObjectsOfType(typeof(ZombiePathfindingWaypoint))));
        StartCoroutine_Auto(WaveManager());
        StartCoroutine_Auto(ActionManager());
    }

    public virtual Spawnpoint GetSpawnPoint()
    {
        Spawnpoint spawnPoint = null;
        while (spawnPoint == null)
        {
            // Random.Range with int arguments excludes the upper bound, so index runs 0 to
            // Length-1; draws repeat until a non-null entry comes up, so spawnPoints needs at
            // least one.
            int index = UnityEngine.Random.Range(0, (gameRules.spawnPoints).Length);
            spawnPoint = (gameRules.spawnPoints)[index];
            if (!(spawnPoint == null))
            {
                break;
            }
        }
        return spawnPoint;
    }

    public virtual void RemoveZombie(BaseAI zombie)
    {
        // WaveManager starts the next wave only once removals through here have emptied the list.
        if (allZombies.Contains(zombie))
            allZombies.Remove(zombie);
    }

    public virtual int GetTotalZombies()
    {
        return allZombies.Count;
    }

    public virtual void SpawnZombie(GameObject zombie, Transform spawnPoint)
    {
        // Photon loads the prefab by its name and creates it as a room-owned scene object; the new
        // zombie is counted toward the wave at once.
        BaseAI newZombie = (BaseAI)(PhotonNetwork.InstantiateSceneObject((zombie).name, spawnPoint.position, spawnPoint.rotation, 0, (object[])null).GetComponent(typeof(BaseAI)));
        allZombies.Add(newZombie);
    }

    public virtual void Request(ActionRequest request)
    {
        // At most one queued request per zombie: a second one while the first is pending is
        // dropped, not merged.
        if (request.sender.waitingForUpdate)
            return;
        request.sender.waitingForUpdate = true;
        eventQueue.Enqueue(request);
    }

    public virtual void ProcessRequest(ActionRequest request)
    {
        // A zombie destroyed while its request waited compares equal to null under Unity's
        // overloaded equality, so it is skipped.
        if (request.sender == null)
            return;
        AIAction action = request.action;
        if (action == AIAction.PathfindingUpdate)
        {
            // The destination is set on every pathfinding update, whether or not an attack
            // follows.
            request.sender.SetPathfindingTarget(GetPathfindingTarget(request.sender));
            if (request.sender.attackTarget != null)
            {
                // Example: with attackRange 2, a target 1.5 away starts Attack; at 2 or more the
                // zombie rescans within visionRange instead.
                if (Vector3.Distance((request.sender.transform).position, request.sender.attackTarget.position) < request.sender.attackRange)
                    request.sender.StartCoroutine_Auto(request.sender.Attack());
                else
                {
                    GameObject newAttackTarget = FindTargetsInRangeOf((request.sender.transform).position, request.sender.visionRange);
                    // No living player in vision drops the target, a different player replaces it,
                    // and the same player is left as is.
                    if (newAttackTarget == null)
                        request.sender.attackTarget = null;
                    else if (newAttackTarget != request.sender.attackTarget.gameObject)
                        request.sender.SetAttackTarget(newAttackTarget);
                }
            }
        }
        else if (action == AIAction.CheckForAttackTarget)
        {
            // This branch only adds or swaps a target; finding nobody leaves the current one in
            // place.
            GameObject newAttackTarget = FindTargetsInRangeOf(request.sender.transform.position, request.sender.visionRange);
            if (newAttackTarget != null)
                request.sender.SetAttackTarget(newAttackTarget);
        }
        else
            Debug.LogError("Unknown AIAction was attempted processing!");
        // Cleared last, so the sender can queue its next request only after this one is fully
        // handled.
        request.sender.waitingForUpdate = false;
    }

    public virtual GameObject FindTargetsInRangeOf(Vector3 pos, float range)
    {
        // Returns the first living player in playerList order that is within range, which may not
        // be the nearest. Entries without health and dead players are skipped.
        foreach (PlayerNode entry in gameSetup.playerList)
            if (entry.health != null && !entry.health.dead && Vector3.Distance(pos, (entry.health.transform).position) < range)
                return (entry.health).gameObject;
        return null;
    }

    public virtual Vector3 GetPathfindingTarget(BaseAI sender)
    {
        // The null check runs first, so attackTargetHealth is not read when there is no target.
        if (sender.attackTarget == null || sender.attackTargetHealth.dead)
        {
            // Example: with 4 waypoints, passedCheckpoints of 4 or less gives any of the four at
            // random; 5 or more always gives the last. At least one waypoint must exist.
            if (sender.passedCheckpoints <= (pathfindingWaypoints).Length)
                return (pathfindingWaypoints[UnityEngine.Random.Range(0, (pathfindingWaypoints).Length)].transform).position;
            return (pathfindingWaypoints[pathfindingWaypoints.Length - 1].transform).position;
        }
        else
            return sender.attackTarget.position;
    }

    public virtual IEnumerator WaveManager()
    {
        while (true)
        {
            Debug.LogWarning("-New Wave!");
            // Spawns fifteen zombies one second apart, each a random prefab at a random spawn
            // point.
            for (int x = 0; x < 15; x++)
            {
                SpawnZombie((PlayerManager.zombiePrefab)[UnityEngine.Random.Range(0, (PlayerManager.zombiePrefab).Length)], (GetSpawnPoint().transform));
                yield return new WaitForSeconds(1f);
            }
            // Polls every five seconds; the next wave starts only once allZombies is empty.
            while (GetTotalZombies() > 0)
            {
                yield return new WaitForSeconds(5);
            }
        }
    }

    public virtual IEnumerator ActionManager()
    {
        while (true)
        {
            // The count is taken before processing and capped at 10, so requests queued meanwhile
            // wait for a later pass. Example: 23 waiting are served as 10, 10, then 3.
            int itemsToProcess = eventQueue.Count;
            itemsToProcess = Mathf.Clamp(itemsToProcess, 0, 10);
            for (int i = 0; i < itemsToProcess; i++)
            {
                ProcessRequest(eventQueue.Dequeue());
            }
            // After a batch it pauses a random 0 to 1 seconds plus the last frame time; with
            // nothing queued it checks again next frame.
            if (itemsToProcess > 0)
                yield return new WaitForSeconds(UnityEngine.Random.value + Time.deltaTime);
            else
                yield return null;
        }
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Filled only on the master client, in StartZombies.
    /// </summary>
    public ZombiePathfindingWaypoint[] pathfindingWaypoints;

    public float startDelay;

    /// <summary>
    /// Shared first-in first-out queue of AI requests; Request fills it and ActionManager empties
    /// it.
    /// </summary>
    public System.Collections.Generic.Queue<ActionRequest> eventQueue;

    /// <summary>
    /// Zombies counted toward the current wave; GetTotalZombies reports its size.
    /// </summary>
    public System.Collections.Generic.List<BaseAI> allZombies;

    private GameRules gameRules;

    private GameSetup gameSetup;

    private PhotonView photonView;
}

/*
 * Spawns obstacles ahead of the player on a multi-lane road: traffic vehicles, oil, road-work
 * blocks with generated barrier rows, police traps, and coins placed beside road works.
 * GenerateTrafficCars is the entry point. It rolls a category from chances that Start copies out
 * of Global, instantiates or reuses a prefab, asks GetTrack for a lane, and casts rays across the
 * lanes at the spawn distance. Only when enough lanes are free does it place the object and
 * register it with OverTake through AddTrafficCar or AddRoadTrap. lastTrackIndex, truckCounter and
 * the coin counts carry over between calls, so each dispatched spawn shapes the next, and Start
 * must run before the first call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviour with a static instance pointer; Start overwrites that pointer, so the generator
/// whose Start ran last is the one reached through instance.
/// </summary>
public class TrafficGenerator : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start and set to null in OnDestroy, so it is null before Start runs and after
    /// the generator is destroyed.
    /// </summary>
    public static TrafficGenerator instance;

    /// <summary>
    /// Values stored on RoadTrap.trafficType. The police traps, pooled or freshly made, are tagged
    /// policeTrap, policeTrapLongL or policeTrapLongR, so each instance records which of the three
    /// trap queues it matches.
    /// </summary>
    public enum TrafficType { trafficCars, roadWorksOld, oneLaneBlockLong, oneLaneBlockLongMidL, oneLaneBlockLongMidR, oneLaneBlockShort, twoLanes, twoLanesS, twoLanesShort, roadWorkL, roadWorkM, roadWorkR, roller, policeTrap, policeTrapLongL, policeTrapLongR, policeTraffic, coin2, coin3 }

    /// <summary>
    /// Prefab lists set in the Inspector. In trafficCars and policeTraffic the order matters: the
    /// last entry is used as the oil spill, and the entry just before it is the one whose repeats
    /// truckCounter limits.
    /// </summary>
    public GameObject[] trafficCars;
    public GameObject[] roadWorksOld;
    public GameObject[] oneLaneBlockLong;
    public GameObject[] oneLaneBlockLongMidL;
    public GameObject[] oneLaneBlockLongMidR;
    public GameObject[] oneLaneBlockShort;
    public GameObject[] twoLanes;
    public GameObject[] twoLanesS;
    public GameObject[] twoLanesShort;
    public GameObject[] roadWorkL;
    public GameObject[] roadWorkM;
    /// <summary>
    /// roadWorkM is split by SetBarriers: its last three entries are the short middle pieces, all
    /// earlier entries are the long ones, so the array needs more than three items.
    /// </summary>
    public GameObject[] roadWorkR;
    public GameObject roller;
    public GameObject[] policeTrap;
    /// <summary>
    /// Index 0 is the right-hand long trap and index 1 the left-hand one; Start and the police-trap
    /// branch both rely on that order.
    /// </summary>
    public GameObject[] policeTrapLong;
    public GameObject[] policeTraffic;
    public GameObject coin2;
    public GameObject coin3;

    /// <summary>
    /// Pools of inactive instances. Only the three police-trap queues are used in this class: Start
    /// fills them in bonus mode and the police-trap branch takes from them.
    /// </summary>
    public Queue<GameObject> trafficCarsQ = new Queue<GameObject>();
    public Queue<GameObject> roadWorksOldQ = new Queue<GameObject>();
    public Queue<GameObject> oneLaneBlockLongQ = new Queue<GameObject>();
    public Queue<GameObject> oneLaneBlockLongMidLQ = new Queue<GameObject>();
    public Queue<GameObject> oneLaneBlockLongMidRQ = new Queue<GameObject>();
    public Queue<GameObject> oneLaneBlockShortQ = new Queue<GameObject>();
    public Queue<GameObject> twoLanesQ = new Queue<GameObject>();
    public Queue<GameObject> twoLanesSQ = new Queue<GameObject>();
    public Queue<GameObject> twoLanesShortQ = new Queue<GameObject>();
    public Queue<GameObject> roadWorkLQ = new Queue<GameObject>();
    public Queue<GameObject> roadWorkMQ = new Queue<GameObject>();
    public Queue<GameObject> roadWorkRQ = new Queue<GameObject>();
    public Queue<GameObject> rollerQ = new Queue<GameObject>();
    public Queue<GameObject> policeTrapQ = new Queue<GameObject>();
    public Queue<GameObject> policeTrapLongLQ = new Queue<GameObject>();
    public Queue<GameObject> policeTrapLongRQ = new Queue<GameObject>();
    public Queue<GameObject> policeTrafficQ = new Queue<GameObject>();
    public Queue<GameObject> coin2Q = new Queue<GameObject>();
    public Queue<GameObject> coin3Q = new Queue<GameObject>();

    /// <summary>
    /// Default tuning values; Start overwrites all of these from Global, so values set in the
    /// Inspector do not survive into play.
    /// </summary>
    public float timeToCar = 3.5f;
    public float minAddCarSpawnDistance = 30f, maxAddCarSpawnDistance = 70f;
    /// <summary>
    /// Keys handed out by AddTrafficCar and AddRoadTrap. Each counter only grows in this class, so
    /// keys are unique per kind for the generator's lifetime.
    /// </summary>
    public int trafficCarCounter, roadTrapCounter;
    /// <summary>
    /// After the limited vehicle at index Length-2 is spawned this is set to 4, and the next four
    /// vehicle spawns draw from a range that leaves that index out.
    /// </summary>
    int truckCounter;
    /// <summary>
    /// Lane of the last dispatched object, -1 before the first one. GetTrack and the side and
    /// middle block branches read it to avoid or alternate lanes.
    /// </summary>
    int lastTrackIndex = -1;
    /// <summary>
    /// Copied from Global; a value of 0 lets GetTrack aim at the player's lane even when the last
    /// spawn already went there.
    /// </summary>
    public int spawnType;
    private int roadWorkSideMin, roadWorkSideMax;
    /// <summary>
    /// Percent chances rolled against Random.Range(0, 100), except the road-work kind weights,
    /// which are summed and drawn from as one weighted pick.
    /// </summary>
    private float roadWorksChance = 15f, oldRoadWorksChance, oneLaneBlockLongChance, oneLaneBlockLongMidChance, oneLaneBlockShortChance, twoLanesChance, twoLanesSChance, twoLanesShortChance, policeTrapChance, policeTrapLongChance, policeTrapSameLaneChance;
    private int randomNumber;
    public float timeToNewCar;
    /// <summary>
    /// The police-mode counterparts of the weights above, plus policeTrafficMax, which caps
    /// GameController.currentTraffic before vehicle rolls turn into road works.
    /// </summary>
    private int policeTrafficMax, policeRoadWorksChance, policeOilChance, policeCarOnPlayersTrackChance, policeOldRoadWorkChance, policeOneLaneBlockLongChance, policeOneLaneBlockLongMidChance, policeOneLaneBlockShortChance, policeTwoLanesChance, policeTwoLanesSChance, policeTwoLanesShortChance;
    private float oilChance = 10, startChance = 50;
    /// <summary>
    /// Chance in percent that GetTrack puts a normal-mode spawn on the player's lane; Start sets it
    /// to startChance.
    /// </summary>
    public float carOnPlayersTrackChance = 50;
    public float coin2Chance = 100;
    /// <summary>
    /// Coin tuning: coin2FrontDif and coin2BackDif are x offsets from the trap's front and back
    /// coin spots, and coin2Num and coin3Num count coins placed so far against coin2Limit and
    /// coin3Limit.
    /// </summary>
    private int coin2FrontChance = 50, coin2BackDif = 10, coin2FrontDif = 10, coin2Num, coin3Num;
    private float coin2Limit = 20f, coin3Limit = 20f;
    private int coin2DoubleChance = 20;
    private float coin3Chance = 50;
    /// <summary>
    /// Base for the lane clearance rays: the start offset ahead of the spawn point and half the ray
    /// length; GenerateTrafficCars doubles it for road works.
    /// </summary>
    private float rayDistance = 20f;
    /// <summary>
    /// Components of the object being spawned in the current call. As fields they keep their last
    /// value between calls, so each spawn path reads them fresh before use.
    /// </summary>
    private TrafficCar currentTrafficCar;
    private RoadTrap currentRoadTrap;
	// Use this for initialization
	void Start ()
    {
        // Every tuning value below comes from Global, so changing Global before this Start runs is
        // what alters spawning.
        instance = this;
        timeToCar = Global.timeToCar;
        minAddCarSpawnDistance = Global.minAddCarSpawnDistance;
        maxAddCarSpawnDistance = Global.maxAddCarSpawnDistance;
        spawnType = Global.spawnType;

        roadWorkSideMin = Global.roadWorkSideMin;
        roadWorkSideMax = Global.roadWorkSideMax;
        roadWorksChance = Global.roadWorksChance;
        oldRoadWorksChance = Global.oldRoadWorksChance;
        oneLaneBlockLongChance = Global.oneLaneBlockLongChance;
        oneLaneBlockLongMidChance = Global.oneLaneBlockLongMidChance;
        oneLaneBlockShortChance = Global.oneLaneBlockShortChance;
        twoLanesChance = Global.twoLanesChance;
        twoLanesSChance = Global.twoLanesSChance;
        twoLanesShortChance = Global.twoLanesShortChance;
        policeTrapChance = Global.policeTrapChance;
        policeTrapLongChance = Global.policeTrapLongChance;
        policeTrapSameLaneChance = Global.policeTrapSameLaneChance;
       
        policeRoadWorksChance = Global.policeRoadWorksChance;
        policeTrafficMax = Global.policeTrafficLimit;
        policeOilChance = Global.policeOilChance;
        policeCarOnPlayersTrackChance = Global.policeCarOnPlayersTrackChance;
        policeOldRoadWorkChance = Global.policeOldRoadWorkChance;
        policeOneLaneBlockLongChance = Global.policeOneLaneBlockLongChance;
        policeOneLaneBlockLongMidChance = Global.policeOneLaneBlockLongMidChance;
        policeOneLaneBlockShortChance = Global.policeOneLaneBlockShortChance;
        policeTwoLanesChance = Global.policeTwoLanesChance;
        policeTwoLanesSChance = Global.policeTwoLanesSChance;
        policeTwoLanesShortChance = Global.policeTwoLanesShortChance;

        oilChance = Global.oilChance;

        timeToNewCar = Global.timeToNewCar;

        startChance = Global.startChance;
        // The chance of landing on the player's lane begins at the configured start value.
        carOnPlayersTrackChance = startChance;


        coin2Chance = Global.coin2Chance;
        coin2FrontChance = Global.coin2FrontChance;
        coin2BackDif = Global.coin2BackDif;
        coin2FrontDif = Global.coin2FrontDif;
        coin2Limit = Global.coin2Limit;
        coin3Limit = Global.coin3Limit;
        coin2DoubleChance = Global.coin2DoubleChance;
        coin3Chance = Global.coin3Chance;

        rayDistance = Global.rayDistance;
        // Bonus mode prewarms ten of each police trap kind, tagged and deactivated, so the
        // police-trap branch can reuse them from the queues instead of instantiating during the
        // run.
        if (Global.playModeType == Global.PlayModeType.bonus)
        {
            GameObject tempRoadTrap;
            for(int i = 0; i < 10; i++)
            {
                // The left long trap comes from index 1 and the right one from index 0, matching
                // how the police-trap branch pairs lane 1 with L and lane 2 with R.
                tempRoadTrap = Instantiate(policeTrapLong[1]);
                currentRoadTrap = tempRoadTrap.GetComponent<RoadTrap>();
                currentRoadTrap.trafficType = TrafficType.policeTrapLongL;
                tempRoadTrap.SetActive(false);
                policeTrapLongLQ.Enqueue(tempRoadTrap);

                tempRoadTrap = Instantiate(policeTrapLong[0]);
                currentRoadTrap = tempRoadTrap.GetComponent<RoadTrap>();
                currentRoadTrap.trafficType = TrafficType.policeTrapLongR;
                tempRoadTrap.SetActive(false);
                policeTrapLongRQ.Enqueue(tempRoadTrap);

                tempRoadTrap = Instantiate(policeTrap[Random.Range(0, policeTrap.Length)]);
                currentRoadTrap = tempRoadTrap.GetComponent<RoadTrap>();
                currentRoadTrap.trafficType = TrafficType.policeTrap;
                tempRoadTrap.SetActive(false);
                policeTrapQ.Enqueue(tempRoadTrap);
            }
        }
	}

    /// <summary>
    /// Gives the trap the next key and registers it with OverTake under that same key; a null trap
    /// is skipped and does not use up a key.
    /// </summary>
    public void AddRoadTrap(RoadTrap newRoadTrap)
    {
        if (newRoadTrap != null)
        {
            newRoadTrap.key = roadTrapCounter;
            OverTake.instance.AddRoadTrap(roadTrapCounter, newRoadTrap);
            roadTrapCounter++;
        }
    }

    /// <summary>
    /// Same key and registration scheme as AddRoadTrap, for vehicles; the caller must pass a
    /// non-null TrafficCar, since its key is set straight away.
    /// </summary>
    public void AddTrafficCar(TrafficCar newTrafficCar)
    {
        newTrafficCar.key = trafficCarCounter;
        OverTake.instance.AddTraffic(trafficCarCounter, newTrafficCar);
        trafficCarCounter++;
    }

    /// <summary>
    /// Clears the static pointer so lookups through instance see null, then destroys the Rigidbody,
    /// Collider and GameObject this component sits on.
    /// </summary>
    void OnDestroy()
    {
        instance = null;

        Destroy(this.gameObject.GetComponent<Rigidbody>());
        Destroy(this.gameObject.GetComponent<Collider>());
        Destroy(this.gameObject);
        Destroy(this);
    }

    /// <summary>
    /// Picks the lane index for a new spawn. isDouble asks for the first lane of a pair, canSides
    /// and canMid limit the choice to the outer lanes 0 and 3 or the middle lanes 1 and 2, and
    /// police switches to the police chance of landing on the player's lane. When isDouble,
    /// canSides and canMid are all false the result stays 0.
    /// </summary>
    public int GetTrack(bool isDouble, bool canSides, bool canMid, bool police)
    {
        int temp = 0;
        int playerTrack = GameController.instance.GetPlayerTrack();
        float tempCarOnPlayersTrackChance;

        // The player's-lane chance is a percentage compared with a 0-99 roll below.
        if(police)
            tempCarOnPlayersTrackChance = policeCarOnPlayersTrackChance;
        else
            tempCarOnPlayersTrackChance = carOnPlayersTrackChance;

        // The int overload of Random.Range excludes its upper bound, so this yields 0, 1 or 2, the
        // first lane of a pair that also covers the next lane.
        if (isDouble)
            temp = Random.Range(0, 3);//right now only works if every track is two lanes wide
        else if (canSides && canMid)
        {
            // Aiming at the player's lane is allowed only when the last spawn was on another lane,
            // unless spawnType is 0. Example: player on lane 1, last spawn on lane 2, chance 50: a
            // roll of 30 returns 1, a roll of 70 redraws until it gets lane 0 or 3.
            if (playerTrack != lastTrackIndex || spawnType == 0)
            {
                if (Random.Range(0, 100) < tempCarOnPlayersTrackChance)
                    temp = playerTrack;
                else
                {
                    // Redraws until the lane is neither the player's nor the last one; this loop
                    // only ends if some lane is neither.
                    temp = Random.Range(0, GameController.instance.tracks.Length);
                    while (temp == playerTrack || temp == lastTrackIndex)
                        temp = Random.Range(0, GameController.instance.tracks.Length);
                }
            }
            else
            {
                // Here the player is on the last-spawned lane, so excluding that one lane also
                // keeps the new spawn off the player's lane.
                temp = Random.Range(0, GameController.instance.tracks.Length);
                while (temp == lastTrackIndex)
                    temp = Random.Range(0, GameController.instance.tracks.Length);
            }
        }
        else if (canSides && !canMid)
        {
            // Side-only picks alternate between the outer lanes 0 and 3, and flip a coin only when
            // the last spawn was on a middle lane or there was none yet.
            if (lastTrackIndex == 0)
                temp = 3;
            else if (lastTrackIndex == 3)
                temp = 0;
            else if (Random.Range(0, 100) < 50)
                temp = 0;
            else
                temp = 3;
        }
        else if (!canSides)
        {
            if(canMid)
            {
                // Middle-only picks, used for police traps: with policeTrapSameLaneChance the
                // spawn stays on the last lane if that was 1 or 2, otherwise it alternates between
                // 1 and 2, flipping a coin when the last lane was neither.
                if(Random.Range(0, 100) < policeTrapSameLaneChance)
                {
                    if(lastTrackIndex == 1 || lastTrackIndex == 2)
                        temp = lastTrackIndex;
                    else
                    {
                        if (Random.Range(0, 100) < 50)
                            temp = 1;
                        else
                            temp = 2;
                    }
                }
                else if (lastTrackIndex == 1)
                    temp = 2;
                else if (lastTrackIndex == 2)
                    temp = 1;
                else if (Random.Range(0, 100) < 50)
                    temp = 1;
                else
                    temp = 2;
            }
        }

        // temp keeps its initial 0 when no branch assigns it, which is the case for canSides false
        // and canMid false without isDouble.
        return temp;

    }

    /// <summary>
    /// Builds the barrier row of a side road work as children of trafficObj: a mirrored copy of
    /// trafficObj as the far entrance, an optional row of middle pieces, and a roller. Each created
    /// collider is added to trafficObj's RoadTrap, so the whole row acts as that one trap. left
    /// mirrors the pieces for the left-side variant.
    /// </summary>
    public void SetBarriers(bool left, GameObject trafficObj)
    {
        // Adding 1 makes roadWorkSideMax itself reachable, because the int overload excludes its
        // upper bound.
        int sideLength = Random.Range(roadWorkSideMin, roadWorkSideMax+1);
        // The length is split into long pieces of three units each plus a remainder of 0 to 2
        // short pieces. Example: sideLength 8 gives longLength 2 and shortLength 2.
        int longLength = (int)(sideLength / 3f);
        int shortLength = sideLength - (longLength*3);

        // Number of the segment, counted from 1 over long then short segments, that gets the
        // roller; the exclusive bound keeps it off the last segment. With 2 long and 2 short
        // segments it is 1, 2 or 3.
        int rand = Random.Range(1, longLength+shortLength);
        int counter = 0;
        float posFix = 0;

        bool midMade;
        // Two independent coin flips: whether middle pieces are laid, and whether a roller is
        // added when they are. When middle pieces are skipped, the roller is placed regardless of
        // the second flip.
        if(Random.Range(0,100) < 50)
            midMade = true;
        else
            midMade = false;

        bool rollers;
        if (Random.Range(0, 100) < 50)
            rollers = true;
        else
            rollers = false;

        RoadTrap tempRoadTrap;
        // Empty objects so the scale reads below have a target before the first piece exists; a
        // roller made before any middle piece copies the scale of this empty object.
        GameObject midTemp = new GameObject();
        GameObject sideTemp = new GameObject();
        GameObject entrance;
        tempRoadTrap = trafficObj.GetComponent<RoadTrap>();
        // The entrance is a copy of trafficObj itself, flipped on x so it faces back toward the
        // original; its collider joins the original's RoadTrap.
        entrance = Instantiate(trafficObj);
        tempRoadTrap.AddCollider(entrance.GetComponent<Collider>());
        entrance.transform.localScale = new Vector3(-entrance.transform.localScale.x, entrance.transform.localScale.y, entrance.transform.localScale.z);
        // Each long segment moves the offset 6 units further and takes a middle piece from all but
        // the last three roadWorkM entries.
        for (; longLength > 0; longLength--)
        {
            posFix += 6f;
            counter++;

            if(counter == rand)
            {
                if (rollers || !midMade)
                {
                    sideTemp = Instantiate(roller);
                    tempRoadTrap.AddCollider(sideTemp.GetComponent<Collider>());
                    if (left)
                        sideTemp.transform.localScale = new Vector3(-midTemp.transform.localScale.x, midTemp.transform.localScale.y, midTemp.transform.localScale.z);
                    sideTemp.transform.position = new Vector3(trafficObj.transform.position.x + posFix, trafficObj.transform.position.y, trafficObj.transform.position.z);
                    sideTemp.transform.parent = trafficObj.transform;
                }
            }
            if (midMade)
            {
                // The int Range excludes Length-3, so only the long pieces at the front of
                // roadWorkM can be drawn here.
                randomNumber = Random.Range(0, roadWorkM.Length-3);
                midTemp = Instantiate(roadWorkM[randomNumber]);
                tempRoadTrap.AddCollider(midTemp.GetComponent<Collider>());
                if (left)
                    midTemp.transform.localScale = new Vector3(midTemp.transform.localScale.x, midTemp.transform.localScale.y, -midTemp.transform.localScale.z);
                midTemp.transform.position = new Vector3(trafficObj.transform.position.x + posFix, trafficObj.transform.position.y, trafficObj.transform.position.z);
                midTemp.transform.parent = trafficObj.transform;
            }
        }
        // A 4-unit gap joins the long run to the short run. Continuing the example: long segments
        // sit at +6 and +12, and the short run begins at +16.
        posFix += 4f;
        // Short segments reuse the same offset rules but draw from the last three roadWorkM
        // entries and step only 2 units, and only when a middle piece is laid; without middle
        // pieces a roller here sits at the current offset.
        for (; shortLength > 0; shortLength--)
        {
            counter++;

            if (counter == rand)
            {
                if (rollers || !midMade)
                {
                    sideTemp = Instantiate(roller);
                    tempRoadTrap.AddCollider(sideTemp.GetComponent<Collider>());
                    if (left)
                        sideTemp.transform.localScale = new Vector3(-midTemp.transform.localScale.x, midTemp.transform.localScale.y, midTemp.transform.localScale.z);
                    sideTemp.transform.position = new Vector3(trafficObj.transform.position.x + posFix, trafficObj.transform.position.y, trafficObj.transform.position.z);
                    sideTemp.transform.parent = trafficObj.transform;
                }
            }
            if (midMade)
            {
                // Lower bound Length-3 with an exclusive upper bound of Length picks one of the
                // last three entries.
                randomNumber = Random.Range(roadWorkM.Length - 3, roadWorkM.Length);
                midTemp = Instantiate(roadWorkM[randomNumber]);
                tempRoadTrap.AddCollider(midTemp.GetComponent<Collider>());
                if (left)
                    midTemp.transform.localScale = new Vector3(midTemp.transform.localScale.x, midTemp.transform.localScale.y, -midTemp.transform.localScale.z);
                midTemp.transform.position = new Vector3(trafficObj.transform.position.x + posFix, trafficObj.transform.position.y, trafficObj.transform.position.z);
                // The step follows the placement, so in the example the short pieces sit at +16
                // and +18 and the offset ends at +20.
                posFix += 2f;
                midTemp.transform.parent = trafficObj.transform;
            }
        }
        // The entrance closes the row 2 units past the last piece: at +22 in the example when
        // middle pieces were laid, at +18 without them.
        posFix += 2f;
        entrance.transform.position = new Vector3(trafficObj.transform.position.x + posFix, trafficObj.transform.position.y, trafficObj.transform.position.z);
        entrance.transform.parent = trafficObj.transform;
        // The copy's own RoadTrap is removed so only trafficObj acts as the trap; the copy's
        // collider was already registered with trafficObj's RoadTrap above.
        Destroy(entrance.GetComponent<RoadTrap>());
    }

    /// <summary>
    /// Tries to spawn one object ahead of the player per call. It picks a category, instantiates or
    /// reuses the prefab, chooses a lane, checks clearance with raycasts on layer 9 and, if the
    /// check passes, positions, registers and counts the object; in normal mode road works may also
    /// get coins. Normal and police mode follow the same steps with separate weights, and police
    /// mode adds traps.
    /// </summary>
    public void GenerateTrafficCars()
    {
        // No spawning while the object count is at its limit, while the player is below speed 40,
        // or during the tutorial.
        if (GameController.instance.carCount >= GameController.instance.trafficCarLimit || GameController.instance.playerObj.currentSpeed < 40f || Global.tutorial)
            return;

        // Flags set by the category branches and read by the clearance check, the registration and
        // the coin step.
        bool twoTrackTraffic = false, roadWork = false, oil = false, trap = false, longTrap = false;

        int thisTrack = 0;
        // This local rayDistance hides the field of the same name; this.rayDistance below means
        // the field.
        float tempCarSpawnDistance, rayDistance;
        GameObject tempObj;
        if (!GameController.instance.policeMode)
        {
      
            randomNumber = Random.Range(0, 100);

            // trafficCars.Length is one past the last index and serves as the road-work marker
            // tested at the branch below.
            if (randomNumber < roadWorksChance)
            {
                randomNumber = trafficCars.Length;
            }
            else if (randomNumber >= roadWorksChance && randomNumber < oilChance + roadWorksChance)
            {
                // Oil uses the last trafficCars entry. Example with roadWorksChance 15 and
                // oilChance 10: rolls 0-14 give road work, 15-24 oil, and 25-99 a vehicle.
                randomNumber = trafficCars.Length-1;
                oil = true;
            }
            else
            {
                if (truckCounter <= 0)
                {
                    // The exclusive bound Length-1 leaves out the oil entry. Example with 6
                    // entries: draws 0-4, and drawing 4 sets truckCounter to 4 so the next four
                    // vehicle spawns draw only 0-3.
                    randomNumber = Random.Range(0, trafficCars.Length - 1);
                    if(randomNumber == trafficCars.Length - 2)
                        truckCounter = 4;
                    else
                        truckCounter = 0;
                    GameController.instance.currentTraffic += 1;
                }
                else
                {
                    randomNumber = Random.Range(0, trafficCars.Length - 2);
                    GameController.instance.currentTraffic += 1;
                    truckCounter--;
                }
            }

            // Spawn distance is speed times 0.277777 (about 1/3.6) times timeToCar plus a random
            // extra, with a floor of 90. Example: speed 100, timeToCar 3.5 and an extra of 50 give
            // about 97.2 + 50 = 147.2, and the object is placed twice that far ahead of the
            // player.
            tempCarSpawnDistance = GameController.instance.playerObj.currentSpeed * 0.277777f * timeToCar + Random.Range(minAddCarSpawnDistance, maxAddCarSpawnDistance);
            if (tempCarSpawnDistance < 90f)
                tempCarSpawnDistance = 90f;

            if (randomNumber == trafficCars.Length)
            {
                // Weighted pick among road-work kinds: the weights are summed and truncated to
                // int, and each branch below tests a running total. Example with weights 10, 20,
                // 10, 20, 20, 10, 10: a pick of 35 lies between 30 and 40 and selects the
                // middle-lane block.
                int roadWorkPicker = Random.Range(0, (int)(oldRoadWorksChance + oneLaneBlockLongChance + oneLaneBlockLongMidChance + oneLaneBlockShortChance + twoLanesChance + twoLanesSChance + twoLanesShortChance));

                if (roadWorkPicker < oldRoadWorksChance)
                {
                    randomNumber = Random.Range(0, roadWorksOld.Length);
                    tempObj = Instantiate(roadWorksOld[randomNumber]);
                    thisTrack = GetTrack(false, true, true, false);
                }
                else if (roadWorkPicker < oldRoadWorksChance + oneLaneBlockLongChance)
                {
                    randomNumber = Random.Range(0, oneLaneBlockLong.Length);
                    tempObj = Instantiate(oneLaneBlockLong[randomNumber]);
                    thisTrack = GetTrack(false, true, true, false);
                }
                else if (roadWorkPicker < oldRoadWorksChance + oneLaneBlockLongChance + oneLaneBlockLongMidChance)
                {
                    // Middle-lane blocks alternate between lanes 1 and 2: the R prefab goes on
                    // lane 2 after lane 1, the L prefab on lane 1 after lane 2, with a coin flip
                    // if the last spawn was on neither.
                    if (lastTrackIndex == 1)
                    {
                        randomNumber = Random.Range(0, oneLaneBlockLongMidR.Length);
                        tempObj = Instantiate(oneLaneBlockLongMidR[randomNumber]);
                        thisTrack = 2;
                    }
                    else if (lastTrackIndex == 2)
                    {
                        randomNumber = Random.Range(0, oneLaneBlockLongMidL.Length);
                        tempObj = Instantiate(oneLaneBlockLongMidL[randomNumber]);
                        thisTrack = 1;
                    }
                    else if (Random.Range(0, 100) < 50)
                    {
                        randomNumber = Random.Range(0, oneLaneBlockLongMidL.Length);
                        tempObj = Instantiate(oneLaneBlockLongMidL[randomNumber]);
                        thisTrack = 1;
                    }
                    else
                    {
                        randomNumber = Random.Range(0, oneLaneBlockLongMidR.Length);
                        tempObj = Instantiate(oneLaneBlockLongMidR[randomNumber]);
                        thisTrack = 2;
                    }
                }
                else if (roadWorkPicker < oldRoadWorksChance + oneLaneBlockLongChance + oneLaneBlockLongMidChance + oneLaneBlockShortChance)
                {
                    randomNumber = Random.Range(0, oneLaneBlockShort.Length);
                    tempObj = Instantiate(oneLaneBlockShort[randomNumber]);
                    thisTrack = GetTrack(false, true, true, false);
                }
                else if (roadWorkPicker < oldRoadWorksChance + oneLaneBlockLongChance + oneLaneBlockLongMidChance + oneLaneBlockShortChance + twoLanesChance)
                {
                    randomNumber = Random.Range(0, twoLanes.Length);
                    tempObj = Instantiate(twoLanes[randomNumber]);
                    // Two-lane blocks cover thisTrack and thisTrack+1; twoTrackTraffic tells the
                    // clearance loop to skip both lanes.
                    thisTrack = GetTrack(true, true, true, false);
                    twoTrackTraffic = true;
                }
                else if (roadWorkPicker < oldRoadWorksChance + oneLaneBlockLongChance + oneLaneBlockLongMidChance + oneLaneBlockShortChance + twoLanesChance + twoLanesSChance)
                {
                    randomNumber = Random.Range(0, twoLanesS.Length);
                    tempObj = Instantiate(twoLanesS[randomNumber]);
                    thisTrack = GetTrack(true, true, true, false);
                    twoTrackTraffic = true;
                }
                else if (roadWorkPicker < oldRoadWorksChance + oneLaneBlockLongChance + oneLaneBlockLongMidChance + oneLaneBlockShortChance + twoLanesChance + twoLanesSChance + twoLanesShortChance)
                {
                    randomNumber = Random.Range(0, twoLanesShort.Length);
                    tempObj = Instantiate(twoLanesShort[randomNumber]);
                    thisTrack = GetTrack(true, true, true, false);
                    twoTrackTraffic = true;
                }
 
                else if (lastTrackIndex == 0)
                {
                    // Side road works go on the outer lane opposite the last one, R on lane 3 and
                    // L on lane 0, and get their barrier row from SetBarriers with left true for
                    // lane 0.
                    randomNumber = Random.Range(0, roadWorkR.Length);
                    tempObj = Instantiate(roadWorkR[randomNumber]);
                    thisTrack = 3;
                    SetBarriers(false, tempObj);
                }
                else if (lastTrackIndex == 3)
                {
                    randomNumber = Random.Range(0, roadWorkL.Length);
                    tempObj = Instantiate(roadWorkL[randomNumber]);
                    thisTrack = 0;
                    SetBarriers(true, tempObj);
                }
                else if (Random.Range(0, 100) < 50)
                {
                    randomNumber = Random.Range(0, roadWorkL.Length);
                    tempObj = Instantiate(roadWorkL[randomNumber]);
                    thisTrack = 0;
                    SetBarriers(true, tempObj);
                }
                else
                {
                    randomNumber = Random.Range(0, roadWorkR.Length);
                    tempObj = Instantiate(roadWorkR[randomNumber]);
                    thisTrack = 3;
                    SetBarriers(false, tempObj);
                }

                roadWork = true;
            }
            else
            {
                // Vehicle or oil: randomNumber already indexes trafficCars directly.
                tempObj = Instantiate(trafficCars[randomNumber]);
                thisTrack = GetTrack(false, true, true, false);
            }
            // Road works use a doubled ray length and are read as a RoadTrap; vehicles and oil are
            // read as a TrafficCar.
            if (roadWork)
            {
                rayDistance = this.rayDistance * 2;
                currentRoadTrap = tempObj.GetComponent<RoadTrap>();
            }
            else
            {
                rayDistance = this.rayDistance;
                currentTrafficCar = tempObj.GetComponent<TrafficCar>();
            }

            // The object's own lane, excluded from the other-lane loop below.
            int trackToCheck = thisTrack;
            // The ray starts this.rayDistance ahead of the spawn point and runs back along -x for
            // rayDistance*2, hitting only layer 9. Example with the field at 20: a car's ray
            // covers 20 ahead to 20 behind the spawn point, a road work's ray is 80 long and
            // reaches 60 behind.
            Vector3 newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + this.rayDistance, 0.5f, GameController.instance.tracks[trackToCheck].GetCenter());
            Ray ray = new Ray(newSpawnLoc, Vector3.left);
            RaycastHit hit;
            bool clearToDispatch = false;
            // The object's own lane must be free before anything else is checked.
            if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
            {
                // At least one other lane must also be free at that spot; the loop sets
                // clearToDispatch on any free lane and keeps going rather than stopping early. If
                // the check fails, the code below does not run, so the object is neither
                // positioned, registered nor counted.
                for (int i = 0; i < GameController.instance.tracks.Length; i++)
                {
                    if (twoTrackTraffic)
                    {
                        // For two-lane blocks both covered lanes are left out of the test.
                        if (i != trackToCheck && i != trackToCheck + 1)
                        {
                            newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[i].GetCenter());
                            ray = new Ray(newSpawnLoc, Vector3.left);
                            if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                clearToDispatch = true;
                        }
                    }
                    else if (i != trackToCheck)
                    {
                        newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[i].GetCenter());
                        ray = new Ray(newSpawnLoc, Vector3.left);
                        if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                            clearToDispatch = true;
                    }
                }
                if (clearToDispatch)
                {
                    // Cars on a backward lane are flagged before placement; road works skip this
                    // because currentTrafficCar does not belong to them.
                    if (GameController.instance.tracks[thisTrack].backward && !roadWork)
                    {
                            currentTrafficCar.backward = true;
                    }

                    // Final x is the spawn point without the ray offset, z is the lane center, and
                    // y stays as the prefab set it.
                    tempObj.transform.position = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance, tempObj.transform.position.y, GameController.instance.tracks[thisTrack].GetCenter());
                    // Only a dispatched spawn updates lastTrackIndex, so a rejected attempt does
                    // not steer the next lane choice.
                    lastTrackIndex = thisTrack;
                    // Vehicles get their lane, a key and OverTake registration through
                    // AddTrafficCar before SetBounds is called on them.
                    if (!roadWork && !oil && currentTrafficCar != null)
                    {
                        currentTrafficCar.trackIndex = thisTrack;

                        GameController.instance.carsGenerated += 1;
                        AddTrafficCar(currentTrafficCar);
                        currentTrafficCar.SetBounds();
                    }
                    else
                    {
                        if (oil)
                            GameController.instance.oilGenerated += 1;
                        else
                            GameController.instance.roadWorkGenerated += 1;

                        // Oil was read as a TrafficCar above, so its RoadTrap is fetched here
                        // before registration.
                        if (oil)
                            currentRoadTrap = tempObj.GetComponent<RoadTrap>();
                        if (currentRoadTrap != null)
                            AddRoadTrap(currentRoadTrap);
                    }
                    // Counts every dispatched object, vehicle or trap, against the trafficCarLimit
                    // checked at the top.
                    GameController.instance.carCount += 1;


                    if (roadWork)
                    {
                        // Coins are only placed beside road works and only while either coin kind
                        // is under its limit; nothing in this class lowers coin2Num or coin3Num,
                        // so the limits cap all coins this generator places.
                        if (coin2Num < coin2Limit || coin3Num < coin3Limit)
                        {
                            if (Random.Range(0, 100) < coin2Chance)
                            {
                                // coin2DoubleChance decides whether to try a pair of coins, one at
                                // each end of the trap.
                                if (Random.Range(0, 100) < coin2DoubleChance)
                                {
                                    // The minus one asks that one kind have room for two more.
                                    // Example: limits 20, coin2Num 19 and coin3Num 20 skip the
                                    // pair and fall through to a single coin.
                                    if (coin2Num < coin2Limit-1 || coin3Num < coin3Limit-1)
                                    {
                                        // A pair needs both a front and a back coin spot on the
                                        // trap.
                                        if (currentRoadTrap.CoinFNum() > 0 && currentRoadTrap.CoinBNum() > 0)
                                        {
                                            // Kind choice used for each coin: a kind at its limit
                                            // forces the other kind, otherwise the coin3Chance
                                            // roll picks coin3 and a miss picks coin2.
                                            if (coin2Num >= coin2Limit)
                                            {
                                                tempObj = Instantiate(coin3);
                                                coin3Num += 1;
                                            }
                                            else if (coin3Num >= coin3Limit)
                                            {
                                                tempObj = Instantiate(coin2);
                                                coin2Num += 1;
                                            }
                                            else if (Random.Range(0, 100) < coin3Chance)
                                            {
                                                tempObj = Instantiate(coin3);
                                                coin3Num += 1;
                                            }
                                            else
                                            {
                                                tempObj = Instantiate(coin2);
                                                coin2Num += 1;
                                            }
                                            Transform coinSpot = currentRoadTrap.GetCoinSpot(true);
                                            // The front coin sits coin2FrontDif below the front
                                            // spot's x, on the spot's z; y stays as the coin
                                            // prefab set it.
                                            tempObj.transform.position = new Vector3(coinSpot.position.x - coin2FrontDif, tempObj.transform.position.y, coinSpot.position.z);

                                            // The second coin repeats the kind choice with the
                                            // counts updated by the first one.
                                            if (coin2Num >= coin2Limit)
                                            {
                                                tempObj = Instantiate(coin3);
                                                coin3Num += 1;
                                            }
                                            else if (coin3Num >= coin3Limit)
                                            {
                                                tempObj = Instantiate(coin2);
                                                coin2Num += 1;
                                            }
                                            else if (Random.Range(0, 100) < coin3Chance)
                                            {
                                                tempObj = Instantiate(coin3);
                                                coin3Num += 1;
                                            }
                                            else
                                            {
                                                tempObj = Instantiate(coin2);
                                                coin2Num += 1;
                                            }
                                            coinSpot = currentRoadTrap.GetCoinSpot(false);
                                            // The back coin sits coin2BackDif beyond the back
                                            // spot's x.
                                            tempObj.transform.position = new Vector3(coinSpot.position.x + coin2BackDif, tempObj.transform.position.y, coinSpot.position.z);

                                            // Returning skips the single-coin path below; no other
                                            // work is left in this call.
                                            return;
                                        }
                                    }
                                }
                                // Single coin, reached when the pair roll misses or a pair is not
                                // possible, as long as the trap has at least one coin spot.
                                if (currentRoadTrap.CoinFNum() > 0 || currentRoadTrap.CoinBNum() > 0)
                                {
                                    if (coin2Num >= coin2Limit)
                                    {
                                        tempObj = Instantiate(coin3);
                                        coin3Num += 1;
                                    }
                                    else if (coin3Num >= coin3Limit)
                                    {
                                        tempObj = Instantiate(coin2);
                                        coin2Num += 1;
                                    }
                                    else if (Random.Range(0, 100) < coin3Chance)
                                    {
                                        tempObj = Instantiate(coin3);
                                        coin3Num += 1;
                                    }
                                    else
                                    {
                                        tempObj = Instantiate(coin2);
                                        coin2Num += 1;
                                    }
                                    // && binds tighter than ||: the front spot is used when the
                                    // coin2FrontChance roll passes and a front spot exists, or
                                    // whenever there is no back spot. Example: CoinBNum 0 always
                                    // picks front; CoinFNum 0 with a back spot always picks back.
                                    if (Random.Range(0, 100) < coin2FrontChance && currentRoadTrap.CoinFNum() > 0 || currentRoadTrap.CoinBNum() == 0)
                                    {
                                        Transform coinSpot = currentRoadTrap.GetCoinSpot(true);
                                        tempObj.transform.position = new Vector3(coinSpot.position.x - coin2FrontDif, tempObj.transform.position.y, coinSpot.position.z);
                                    }
                                    else
                                    {
                                        Transform coinSpot = currentRoadTrap.GetCoinSpot(false);
                                        tempObj.transform.position = new Vector3(coinSpot.position.x + coin2BackDif, tempObj.transform.position.y, coinSpot.position.z);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Police mode repeats the roll with police weights; here road works also include
            // police traps.
            randomNumber = Random.Range(0, 100);
            if (randomNumber < policeRoadWorksChance)
            {
                roadWork = true;
                randomNumber = trafficCars.Length;
            }
            else if (randomNumber >= policeRoadWorksChance && randomNumber < policeOilChance + policeRoadWorksChance)
            {
                // Oil uses the last policeTraffic entry and goes down the vehicle path, since
                // roadWork is left false.
                randomNumber = policeTraffic.Length - 1;
                oil = true;
            }
            else
            {
                // Vehicles are spawned only while currentTraffic is below policeTrafficMax, with
                // the same truckCounter rule over policeTraffic; past the cap the roll becomes a
                // road work instead.
                if (GameController.instance.currentTraffic < policeTrafficMax)
                {
                    if (truckCounter <= 0)
                    {
                        randomNumber = Random.Range(0, policeTraffic.Length - 1);
                        if (randomNumber == policeTraffic.Length - 2)
                            truckCounter = 4;
                        else
                            truckCounter = 0;
                        GameController.instance.currentTraffic += 1;
                    }
                    else
                    {
                        randomNumber = Random.Range(0, policeTraffic.Length - 2);
                        GameController.instance.currentTraffic += 1;
                        truckCounter--;
                    }
                    roadWork = false;
                }
                else
                {
                    randomNumber = trafficCars.Length;
                    roadWork = true;
                }
                
            }
            // Same distance formula and 90-unit floor as in normal mode.
            tempCarSpawnDistance = GameController.instance.playerObj.currentSpeed * 0.277777f * timeToCar + Random.Range(minAddCarSpawnDistance, maxAddCarSpawnDistance);
            if (tempCarSpawnDistance < 90f)
                tempCarSpawnDistance = 90f;

            if (randomNumber == trafficCars.Length)
            {
                // Same weighted pick as normal mode, with policeTrapChance added as the final
                // range.
                int roadWorkPicker = Random.Range(0, (int)(policeOldRoadWorkChance + policeOneLaneBlockLongChance + policeOneLaneBlockLongMidChance + policeOneLaneBlockShortChance + policeTwoLanesChance + policeTwoLanesSChance + policeTwoLanesShortChance + policeTrapChance));

                if (roadWorkPicker < policeOldRoadWorkChance)
                {
                    randomNumber = Random.Range(0, roadWorksOld.Length);
                    tempObj = Instantiate(roadWorksOld[randomNumber]);
                    thisTrack = GetTrack(false, true, true, true);
                }
                else if (roadWorkPicker < policeOldRoadWorkChance + policeOneLaneBlockLongChance)
                {
                    randomNumber = Random.Range(0, oneLaneBlockLong.Length);
                    tempObj = Instantiate(oneLaneBlockLong[randomNumber]);
                    thisTrack = GetTrack(false, true, true, true);
                }
                else if (roadWorkPicker < policeOldRoadWorkChance + policeOneLaneBlockLongChance + policeOneLaneBlockLongMidChance)
                {
                    if (lastTrackIndex == 1)
                    {
                        randomNumber = Random.Range(0, oneLaneBlockLongMidR.Length);
                        tempObj = Instantiate(oneLaneBlockLongMidR[randomNumber]);
                        thisTrack = 2;
                    }
                    else if (lastTrackIndex == 2)
                    {
                        randomNumber = Random.Range(0, oneLaneBlockLongMidL.Length);
                        tempObj = Instantiate(oneLaneBlockLongMidL[randomNumber]);
                        thisTrack = 1;
                    }
                    else if (Random.Range(0, 100) < 50)
                    {
                        randomNumber = Random.Range(0, oneLaneBlockLongMidL.Length);
                        tempObj = Instantiate(oneLaneBlockLongMidL[randomNumber]);
                        thisTrack = 1;
                    }
                    else
                    {
                        randomNumber = Random.Range(0, oneLaneBlockLongMidR.Length);
                        tempObj = Instantiate(oneLaneBlockLongMidR[randomNumber]);
                        thisTrack = 2;
                    }
                }
                else if (roadWorkPicker < policeOldRoadWorkChance + policeOneLaneBlockLongChance + policeOneLaneBlockLongMidChance + policeOneLaneBlockShortChance)
                {
                    randomNumber = Random.Range(0, oneLaneBlockShort.Length);
                    tempObj = Instantiate(oneLaneBlockShort[randomNumber]);
                    thisTrack = GetTrack(false, true, true, true);
                }
                else if (roadWorkPicker < policeOldRoadWorkChance + policeOneLaneBlockLongChance + policeOneLaneBlockLongMidChance + policeOneLaneBlockShortChance + policeTwoLanesChance)
                {
                    randomNumber = Random.Range(0, twoLanes.Length);
                    tempObj = Instantiate(twoLanes[randomNumber]);
                    thisTrack = GetTrack(true, true, true, true);
                    twoTrackTraffic = true;
                }
                else if (roadWorkPicker < policeOldRoadWorkChance + policeOneLaneBlockLongChance + policeOneLaneBlockLongMidChance + policeOneLaneBlockShortChance + policeTwoLanesChance + policeTwoLanesSChance)
                {
                    randomNumber = Random.Range(0, twoLanesS.Length);
                    tempObj = Instantiate(twoLanesS[randomNumber]);
                    thisTrack = GetTrack(true, true, true, true);
                    twoTrackTraffic = true;
                }
                else if (roadWorkPicker < policeOldRoadWorkChance + policeOneLaneBlockLongChance + policeOneLaneBlockLongMidChance + policeOneLaneBlockShortChance + policeTwoLanesChance + policeTwoLanesSChance + policeTwoLanesShortChance)
                {
                    randomNumber = Random.Range(0, twoLanesShort.Length);
                    tempObj = Instantiate(twoLanesShort[randomNumber]);
                    thisTrack = GetTrack(true, true, true, true);
                    twoTrackTraffic = true;
                }
                else if (roadWorkPicker < policeOldRoadWorkChance + policeOneLaneBlockLongChance + policeOneLaneBlockLongMidChance + policeOneLaneBlockShortChance + policeTwoLanesChance + policeTwoLanesSChance + policeTwoLanesShortChance + policeTrapChance)
                {
                    // Traps go on a middle lane, 1 or 2, via GetTrack's middle-only branch with
                    // policeTrapSameLaneChance.
                    thisTrack = GetTrack(false, false, true, true);
                    // A long trap uses the left variant on lane 1 and the right one on lane 2.
                    // Each kind is taken from its pool when one is waiting and reactivated,
                    // otherwise freshly instantiated and tagged with the same trafficType the
                    // pooled ones carry.
                    if (Random.Range(0, 100) < policeTrapLongChance)
                    {
                        if (thisTrack == 1)
                        {
                            if (policeTrapLongLQ.Count > 0)
                            {
                                // Peek then Dequeue takes the oldest pooled trap out of the queue.
                                tempObj = policeTrapLongLQ.Peek();
                                policeTrapLongLQ.Dequeue();
                                tempObj.SetActive(true);
                            }
                            else
                            {
                                tempObj = Instantiate(policeTrapLong[1]);
                                tempObj.GetComponent<RoadTrap>().trafficType = TrafficType.policeTrapLongL;
                            }
                        }
                        else
                        {
                            if (policeTrapLongRQ.Count > 0)
                            {
                                tempObj = policeTrapLongRQ.Peek();
                                policeTrapLongRQ.Dequeue();
                                tempObj.SetActive(true);
                            }
                            else
                            {
                                tempObj = Instantiate(policeTrapLong[0]);
                                tempObj.GetComponent<RoadTrap>().trafficType = TrafficType.policeTrapLongR;
                            }
                        }
                        // longTrap makes the clearance check below require every other lane to be
                        // free.
                        longTrap = true;
                    }
                    else
                    {
                        if (policeTrapQ.Count > 0)
                        {
                            tempObj = policeTrapQ.Peek();
                            policeTrapQ.Dequeue();
                            tempObj.SetActive(true);
                        }
                        else
                        {
                            randomNumber = Random.Range(0, policeTrap.Length);
                            tempObj = Instantiate(policeTrap[randomNumber]);
                            tempObj.GetComponent<RoadTrap>().trafficType = TrafficType.policeTrap;
                        }
                    }
                    trap = true;
                }
                else if (lastTrackIndex == 0)
                {
                    randomNumber = Random.Range(0, roadWorkR.Length);
                    tempObj = Instantiate(roadWorkR[randomNumber]);
                    thisTrack = 3;
                    SetBarriers(false, tempObj);
                }
                else if (lastTrackIndex == 3)
                {
                    randomNumber = Random.Range(0, roadWorkL.Length);
                    tempObj = Instantiate(roadWorkL[randomNumber]);
                    thisTrack = 0;
                    SetBarriers(true, tempObj);
                }
                else if (Random.Range(0, 100) < 50)
                {
                    randomNumber = Random.Range(0, roadWorkL.Length);
                    tempObj = Instantiate(roadWorkL[randomNumber]);
                    thisTrack = 0;
                    SetBarriers(true, tempObj);
                }
                else
                {
                    randomNumber = Random.Range(0, roadWorkR.Length);
                    tempObj = Instantiate(roadWorkR[randomNumber]);
                    thisTrack = 3;
                    SetBarriers(false, tempObj);
                }

                // Set for traps as well, so traps are read and registered as a RoadTrap.
                roadWork = true;
            }
            else
            {
                // Vehicle or oil from policeTraffic; roadWork is set false so the RoadTrap path is
                // not taken.
                tempObj = Instantiate(policeTraffic[randomNumber]);
                roadWork = false;
                thisTrack = GetTrack(false, true, true, true);
            }
            if (roadWork)
            {
                rayDistance = this.rayDistance * 2;
                currentRoadTrap = tempObj.GetComponent<RoadTrap>();
            }
            else
            {
                rayDistance = this.rayDistance;
                currentTrafficCar = tempObj.GetComponent<TrafficCar>();
            }

            int trackToCheck = thisTrack;
            // Unlike normal mode, the start offset uses the local ray length, so a road work's ray
            // starts twice as far ahead of the spawn point.
            Vector3 newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[trackToCheck].GetCenter());

                Ray ray = new Ray(newSpawnLoc, Vector3.left);
                RaycastHit hit;
                bool clearToDispatch = false;
                if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                {
                    // Traps require particular lanes to be clear, all of them rather than any one.
                    // A long trap on lane 1 checks lanes 2, 0 and 3; on lane 2 it checks 3, 1 and
                    // 0. A short trap needs both neighbouring lanes clear. These indices reach
                    // lanes 0 to 3, so the road needs at least four lanes.
                    if (trap)
                    {
                        if (longTrap)
                        {
                            if (thisTrack == 1)
                            {
                                newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[thisTrack + 1].GetCenter());
                                ray = new Ray(newSpawnLoc, Vector3.left);
                                if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                {
                                    newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[thisTrack - 1].GetCenter());
                                    ray = new Ray(newSpawnLoc, Vector3.left);
                                    if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                    {
                                        newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[thisTrack + 2].GetCenter());
                                        ray = new Ray(newSpawnLoc, Vector3.left);
                                        if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                            clearToDispatch = true;
                                    }
                                }
                            }
                            else
                            {
                                newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[thisTrack + 1].GetCenter());
                                ray = new Ray(newSpawnLoc, Vector3.left);
                                if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                {
                                    newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[thisTrack - 1].GetCenter());
                                    ray = new Ray(newSpawnLoc, Vector3.left);
                                    if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                    {
                                        newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[thisTrack - 2].GetCenter());
                                        ray = new Ray(newSpawnLoc, Vector3.left);
                                        if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                            clearToDispatch = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[thisTrack + 1].GetCenter());
                            ray = new Ray(newSpawnLoc, Vector3.left);
                            if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                            {
                                newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[thisTrack - 1].GetCenter());
                                ray = new Ray(newSpawnLoc, Vector3.left);
                                if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                    clearToDispatch = true;
                            }
                        }
                    }
                    else
                    {
                        // Other spawns use the same any-free-lane test as normal mode.
                        for (int i = 0; i < GameController.instance.tracks.Length; i++)
                        {
                            if (twoTrackTraffic)
                            {
                                if (i != trackToCheck && i != trackToCheck + 1)
                                {
                                    newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[i].GetCenter());
                                    ray = new Ray(newSpawnLoc, Vector3.left);
                                    if (!Physics.Raycast(ray, out hit, rayDistance * 2, 1 << 9))
                                        clearToDispatch = true;
                                }
                            }
                            else if (i != trackToCheck)
                            {
                                newSpawnLoc = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance + rayDistance, 0.5f, GameController.instance.tracks[i].GetCenter());
                                ray = new Ray(newSpawnLoc, Vector3.left);
                                if (!Physics.Raycast(ray, out hit, this.rayDistance * 2, 1 << 9))
                                    clearToDispatch = true;
                            }
                        }
                    }
                    // Dispatch mirrors normal mode: backward flag, placement, lastTrackIndex
                    // update, registration, count.
                    if (clearToDispatch)
                    {
                        if (GameController.instance.tracks[thisTrack].backward && !roadWork)
                        {
                            currentTrafficCar.backward = true;
                        }

                        tempObj.transform.position = new Vector3(GameController.instance.playerObj.transform.position.x + 2 * tempCarSpawnDistance, tempObj.transform.position.y, GameController.instance.tracks[thisTrack].GetCenter());
                        lastTrackIndex = thisTrack;
                        // Vehicles and oil get their lane, a key through AddTrafficCar, and then
                        // SetBounds.
                        if (!roadWork)
                        {
                            currentTrafficCar.trackIndex = thisTrack;

                            AddTrafficCar(currentTrafficCar);
                            currentTrafficCar.SetBounds();
                        }
                        else
                        {
                            // Road works and traps are counted and registered through AddRoadTrap.
                            if (oil)
                                GameController.instance.oilGenerated += 1;
                            else
                                GameController.instance.roadWorkGenerated += 1;

                            AddRoadTrap(currentRoadTrap);
                        }
                        // Police mode places no coins; the call ends after counting the object.
                        GameController.instance.carCount += 1;
                    }
                }
            
        }
    }

}

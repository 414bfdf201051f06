/*
 * Holds a race track's road network and its props as one Unity component: a graph of path nodes
 * linked through prePoints and nextPoints, per-section start grids, finish-line triggers,
 * roadblocks, nitro spawn spots and NPC traffic nodes. At runtime SetDataLevel picks the start
 * grid, finish line and roadblock for the level's section and direction and spawns nitro pickups.
 * Update then shows or hides those pickups and spawns or recycles NPC traffic by distance from the
 * main camera. The graph queries read prePoints or nextPoints, and antiClockwise decides which
 * list counts as forward. Editor tools add objects, and FixPathNodeData compacts the arrays, snaps
 * points onto the road, makes links two-way and ends by calling CalcDisToEndXPathNode.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Because of this attribute Awake and Update also run in the editor, not only in play mode.
/// </summary>
[ExecuteInEditMode]
public class XRoadSystem : MonoBehaviour {

    /// <summary>
    /// Loop bound for GetNearestPathNode, ReversePathNode, FindAllPathNodes and
    /// CalcDisToEndXPathNode. Awake, AddPathNode and FixPathNodeData set it from pathNodes.
    /// FindAllPathNodes uses it as the size to rebuild, so it must already hold the node count
    /// there.
    /// </summary>
    public int pathNodesLength;

    /// <summary>
    /// The graph queries return a node's index field and use it to index back into this array. So
    /// each node's index must equal its slot, which AddPathNode and FixPathNodeData assign.
    /// </summary>
    public XRoadPathNode[] pathNodes;

    /// <summary>
    /// Flat list of every nitro region transform. FixPathNodeData rebuilds it from the
    /// _NitroRegionN children when it or nosAccPosArray is empty.
    /// </summary>
    public Transform[] nitroRegions;

    //if true, the position of pathnodes will grow from bigger to smaller
    public bool antiClockwise;

    /// <summary>
    /// One entry per map section. Its length is the section count and the modulus SetDataLevel uses
    /// to find the next section.
    /// </summary>
    public StartingPointArray[] startingPointArray;

    /// <summary>
    /// Indexed by the same section number as startingPointArray, and SetDataLevel enables at most
    /// one of them. Awake reads every entry, so none may be null when Awake runs.
    /// </summary>
    public Transform[] finishLineTrigger;

    //two roadblocks for each path from startPoint to FinishPt
    public Transform[] roadBlocks;

    /// <summary>
    /// One parent per section whose children are nitro spawn spots. A child named "NOSBlue" gets
    /// the blue pickup and any other name gets the yellow one.
    /// </summary>
    public Transform[] nosAccPosArray;

    //from grid position to pathNodeIndex
    public int[,] pathNodeCheckSet;

    /// <summary>
    /// Used only by the editor method AddNitroRegion. Runtime pickups come from the prefabs on
    /// XGameConfigs instead.
    /// </summary>
    public GameObject nitroPrefabBlue;
    public GameObject nitroPrefabYellow;

    public Texture miniMapTexture;
    public float miniMapScale = 0.1f;

    public DataStartingPoint test;

    /// <summary>
    /// Number of path nodes flagged isCheckPoint. FixPathNodeData recounts it from zero on each
    /// run.
    /// </summary>
    public int minCheckPoints;

    public int [,]pathNodeSection;

    //current pathNode setting
    private Transform pathRoot;

    private Transform brakeRegionRoot;

    /// <summary>
    /// Found by name or created by AddNitroRegionRoot, then used as the parent for new nitro
    /// regions.
    /// </summary>
    private Transform nitroRegionRoot;

    private Transform startingPointRoot;

    /// <summary>
    /// Holds the NOSTimer of each pickup spawned by the last AddNOSAccel run, and Update counts
    /// their delays down every frame. It is cleared only after the device and tutorial checks in
    /// AddNOSAccel pass. When they fail, the previous list stays.
    /// </summary>
    private ArrayList nitroCurrentList = new ArrayList();

    /// <summary>
    /// Update scans these nodes in array order, so this order decides how NPC spawns are spaced
    /// along the track.
    /// </summary>
    public XNodeNPC[] npcNodeArray;

    public GameObject[] tutorialTrigger;

    //npc spawn point node
    private Transform npcNodeRoot;

    /// <summary>
    /// Authored y rotation of each finish trigger, cached in Awake. SetDataLevel rebuilds a
    /// trigger's rotation from this cached value rather than from its current one, so calling it
    /// again never flips a trigger twice.
    /// </summary>
    private float[] finishLineAngle;

    private int mapSection;

    private Transform currentFinishLine = null;
    /// <summary>
    /// Set by SetDataLevel and null before that. CalcDisToEndXPathNode does nothing while it is
    /// null or empty.
    /// </summary>
    private Transform[] currentStartPoints = null;

    private DataLevel dataLevel = null;

    /// <summary>
    /// Scratch values kept as fields and shared by several methods. A called method can overwrite
    /// them (GetNearestPathNode rewrites tempFloat and tempInt), so none of them keeps a value from
    /// one call to the next.
    /// </summary>
    private Vector3 tempVector3;
    private float tempFloat;
    private int tempInt;
    private float angle1;
    private float angle2;
    private int len;

    /// <summary>
    /// Caches the node count and the finish-line angles. SetDataLevel depends on finishLineAngle,
    /// so it must run after this.
    /// </summary>
    void Awake()
    {
        if (pathNodes != null)
        {
            pathNodesLength = pathNodes.Length;
        }

        if (finishLineTrigger != null)
        {
            int nLen = finishLineTrigger.Length;
            finishLineAngle = new float[nLen];
            for (int i = 0; i < nLen; i++)
            {
                finishLineAngle[i] = finishLineTrigger[i].localEulerAngles.y;
            }
        }
    }

    /// <summary>
    /// Returns the grid chosen by the last SetDataLevel call, or null before any call.
    /// </summary>
    public Transform[] GetStartingPoints()
    {
        return currentStartPoints;
    }

    public Transform GetCurrentFinishLine()
    {
        return currentFinishLine;
    }

    /// <summary>
    /// Does nothing when the array is null. Otherwise every trigger gets the same active state.
    /// </summary>
    public void EnableTutorialTrigger(bool active)
    {
        if (tutorialTrigger == null) return;

        for (int i = 0; i < tutorialTrigger.Length; i++)
        {
            GameHelper.SetActive(tutorialTrigger[i], active);
        }
    }

    public void SetDataLevel(DataLevel dataLevel)
    {
        if (dataLevel == null) return;

        this.dataLevel = dataLevel;

        mapSection = dataLevel.map_scene_section;
        antiClockwise = dataLevel.is_reverse;

        // A section past the last grid falls back to section 0. Negative values are not caught
        // here.
        if (mapSection >= startingPointArray.Length)
        {
            mapSection = 0;
        }

        Debug.Log("mapsection:" + mapSection + " type:" + dataLevel.race_type + " antiClockwise:" + antiClockwise);

        // Hides every roadblock first, so only the one enabled below stays active.
        for (int i = 0; i < roadBlocks.Length; i++)
        {
            GameHelper.SetActive(roadBlocks[i], false);
        }

        int startpointIndex = 0;
        int finishpointIndex = 0;

        // Clockwise: the race starts at this section's own grid and uses the even roadblock slot
        // of the pair.
        if (!antiClockwise)
        {
            startpointIndex = mapSection;
            AddNOSAccel(dataLevel.race_type,mapSection);

            // A circuit race ends where it starts. Other types end at the next section's line,
            // wrapping from the last section to 0.
            finishpointIndex = dataLevel.race_type == Var.RACE_TYPE_CIRCLE ? mapSection : (mapSection + 1) % startingPointArray.Length;

            // Here startpointIndex equals mapSection, so this guard covers the index used on the
            // next line.
            if (roadBlocks != null && roadBlocks.Length > startpointIndex * 2)
            {
                GameHelper.SetActive(roadBlocks[mapSection * 2], true);
            }
        }
        else
        {
            // Reversed: start at the next section's grid and drive back to this section's line.
            // The odd roadblock slot of the start section is used.
            startpointIndex = (mapSection + 1) % startingPointArray.Length;
            AddNOSAccel(dataLevel.race_type,mapSection);

            finishpointIndex = dataLevel.race_type == Var.RACE_TYPE_CIRCLE ? startpointIndex : mapSection;

            if (roadBlocks != null && roadBlocks.Length > startpointIndex * 2 + 1)
            {
                GameHelper.SetActive(roadBlocks[startpointIndex * 2 + 1], true);
            }
        }

        // This is the grid later read by GetStartingPoints and CalcDisToEndXPathNode.
        currentStartPoints = startingPointArray[startpointIndex].startingPoints;

        // Only the chosen start section's grid objects stay active.
        for (int i = 0; i < startingPointArray.Length; i++)
        {
            GameHelper.SetActive(startingPointArray[i].startingPoints, i == startpointIndex);
        }

        // Elimination races have no finish line: all triggers are hidden and currentFinishLine
        // becomes null.
        if (dataLevel.race_type == Var.RACE_TYPE_ELIMINATION)
        {
            for (int i = 0; i < finishLineTrigger.Length; i++)
            {
                GameHelper.SetActive(finishLineTrigger[i], false);
            }

            currentFinishLine = null;
        }
        else if (dataLevel.race_type == Var.RACE_TYPE_CIRCLE)
        {
            for (int i = 0; i < finishLineTrigger.Length; i++)
            {
                if (i == finishpointIndex)
                {
                    GameHelper.SetActive(finishLineTrigger[i], true);
                    currentFinishLine = finishLineTrigger[i];
                    // Rotation is rebuilt from the cached Awake angle, plus 180 degrees when
                    // reversed so the trigger faces the other way. The x and z rotation are set to
                    // 0.
                    finishLineTrigger[i].localEulerAngles = new Vector3(0, finishLineAngle[i] + (antiClockwise ? 180 : 0), 0);
                }
                else
                {
                    GameHelper.SetActive(finishLineTrigger[i], false);
                }
            }
        }
        else
        {
            // Race types other than elimination and circuit enable finishpointIndex's line in the
            // same way as the circuit branch.
            for (int i = 0; i < finishLineTrigger.Length; i++)
            {
                if (i == finishpointIndex)
                {
                    GameHelper.SetActive(finishLineTrigger[i], true);
                    currentFinishLine = finishLineTrigger[i];
                    finishLineTrigger[i].localEulerAngles = new Vector3(0, finishLineAngle[i] + (antiClockwise ? 180 : 0), 0);
                }
                else
                {
                    GameHelper.SetActive(finishLineTrigger[i], false);
                }
            }
        }
    }

    /// <summary>
    /// Spawns nitro pickups on the spawn spots. It returns without changes on devices that fail
    /// IsGoodPhone or during either tutorial. For the NOS race type or IsGalaxyY it returns with an
    /// empty list. mapSection is the raw level section in both directions.
    /// </summary>
    private void AddNOSAccel(int raceType,int mapSection)
    {
        if (!GlobalDefine.IsGoodPhone() || GamePreferences.Instance.TutorialGame0 || GamePreferences.Instance.TutorialGame1) {
            return;
        }
        
        nitroCurrentList.Clear();

        // This return comes after the Clear, so nothing from a previous level is still counted
        // down in Update.
        if (raceType == Var.RACE_TYPE_NOS || GlobalDefine.IsGalaxyY())
        {
            return;
        }

        // Circuit and elimination races use the spots of every section. Other types use only the
        // current section's spots.
        if (raceType == Var.RACE_TYPE_CIRCLE || raceType == Var.RACE_TYPE_ELIMINATION)
        {
            for (int i = 0; i < nosAccPosArray.Length; i++)
            {
                GameHelper.SetActive(nosAccPosArray[i], true);

                for (int j = 0; j < nosAccPosArray[i].childCount; j++)
                {
                    Transform accPos = nosAccPosArray[i].GetChild(j);

                    // A spot that already has a child is skipped, so repeated calls do not stack
                    // pickups. Its existing pickup is also not added back to nitroCurrentList.
                    if (accPos.childCount == 0)
                    {
                        if (accPos.name.Equals("NOSBlue"))
                        {
                            GameObject nitro = GameHelper.CreateGameObject(XGameConfigs.instance.RoadNOSBlue, accPos, "NOSBlue");
                            // The pickup sits one unit above its spot.
                            nitro.transform.localPosition = Vector3.up * 1f;

                            nitroCurrentList.Add(nitro.GetComponent<NOSTimer>());
                        }
                        else
                        {
                            GameObject nitro = GameHelper.CreateGameObject(XGameConfigs.instance.RoadNOSYellow, accPos, "NOSYellow");
                            nitro.transform.localPosition = Vector3.up * 1f;

                            nitroCurrentList.Add(nitro.GetComponent<NOSTimer>());
                        }
                    }
                }
            }
        }
        else
        {
            // Hides every other section's spots, so only the current section's pickups can appear.
            for (int i = 0; i < nosAccPosArray.Length; i++)
            {
                GameHelper.SetActive(nosAccPosArray[i], i == mapSection);
            }

            // Out-of-range sections spawn nothing, though all spot parents have just been hidden.
            if (mapSection >= 0 && mapSection < nosAccPosArray.Length)
            {
                for (int j = 0; j < nosAccPosArray[mapSection].childCount; j++)
                {
                    Transform accPos = nosAccPosArray[mapSection].GetChild(j);

                    if (accPos.childCount == 0)
                    {
                        if (accPos.name.Equals("NOSBlue"))
                        {
                            GameObject nitro = GameHelper.CreateGameObject(XGameConfigs.instance.RoadNOSBlue, accPos, "NOSBlue");
                            nitro.transform.localPosition = Vector3.up * 1f;

                            nitroCurrentList.Add(nitro.GetComponent<NOSTimer>());
                        }
                        else
                        {
                            GameObject nitro = GameHelper.CreateGameObject(XGameConfigs.instance.RoadNOSYellow, accPos, "NOSYellow");
                            nitro.transform.localPosition = Vector3.up * 1f;

                            nitroCurrentList.Add(nitro.GetComponent<NOSTimer>());
                        }
                    }
                }
            }
        }
    }

    //should be called in game controller start
    public void ResetALLNPC()
    {
        for (int i = 0; i < npcNodeArray.Length; i++)
        {
            npcNodeArray[i].RecycleNPC();
        }
    }

    /// <summary>
    /// Runs every frame, and in the editor as well. First it handles nitro visibility, then NPC
    /// traffic, both measured against the main camera.
    /// </summary>
    public void Update()
    {
        // With no main camera nothing is measured, so pickups and NPCs keep their current state.
        if (GlobalDefine.IsGalaxyY() || Camera.main == null)
        {
            return;
        }

        tempVector3 = Camera.main.transform.position;

        for (int i = 0; i < nitroCurrentList.Count; i++)
        {
            NOSTimer nt = nitroCurrentList[i] as NOSTimer;

            // Each pickup stays in its current state until its own delay runs out, and the delay
            // keeps decreasing after that.
            nt.timeDelay -= Time.deltaTime;

            if (nt.timeDelay > 0)
            {
                continue;
            }

            // Squared distance, so 30000 means about 173 units. Beyond that the pickup is hidden,
            // and within it the pickup is shown.
            tempFloat = (nt.transform.position - tempVector3).sqrMagnitude;

            GameHelper.SetActive(nt.gameObject, tempFloat < 30000f);
        }

        // lastSpawnPos holds the position of the last node that has or just got an NPC, starting at
        // the origin. A new NPC is spawned only if its node is more than 100 units from the camera
        // (sqr 10000) and more than 100 units from that node, which spaces traffic out along the
        // order of npcNodeArray.
        Vector3 lastSpawnPos = Vector3.zero;
        for (int i = 0; i < npcNodeArray.Length; i++)
        {
            npcNodeArray[i].Check();
            tempFloat = (npcNodeArray[i].transform.position - tempVector3).sqrMagnitude;

            // Thresholds are squared: beyond 200 units (40000) the node's NPC is recycled. Check
            // runs on every node first, whatever its distance.
            if (tempFloat > 40000f)
            {
                npcNodeArray[i].RecycleNPC();
            }
            else if (npcNodeArray[i].npcGenerated)
            {
                lastSpawnPos = npcNodeArray[i].transform.position;
                // A spawned NPC within 30 units of the camera (900 squared) gets the warning flag;
                // farther ones get it cleared.
                npcNodeArray[i].WarningXCar(tempFloat < 900);
            }
            else
            {
                float lastSpawnSqrDis = (npcNodeArray[i].transform.position - lastSpawnPos).sqrMagnitude;

                if (tempFloat > 10000f && lastSpawnSqrDis > 10000f)
                {
                    npcNodeArray[i].GenerateNPC();
                    lastSpawnPos = npcNodeArray[i].transform.position;
                }
            }
        }
    }

    // ==========路网相关的功能==============
    // 1. 获取离给定点最近的路点(按指定的方向)

    public int GetNearestPathNode(Vector3 pos)
    {        
        // Linear scan over the first pathNodesLength nodes by squared distance, with no regard to
        // direction. It returns -1 when there are no nodes. Because of the strict less-than, a tie
        // keeps the lower index.
        float minDis = float.MaxValue;
        tempInt = -1;

        for (int i = 0; i < pathNodesLength; i++)
        {
            tempFloat = (pathNodes[i].transform.position - pos).sqrMagnitude;

            if (tempFloat < minDis)
            {
                minDis = tempFloat;
                tempInt = i;
            }
        }

        return tempInt;
    }

    /// <summary>
    /// Finds which edge of the nearest node pos lies on, then returns the node ahead on that edge
    /// in the driving direction. The angle at pos between the directions to the node and to a
    /// neighbour is near 180 when pos sits between them. Example: pos between node 5 and its pre
    /// node 4 gives about 170 toward 4 and about 10 toward next node 6. So the pre side wins, and
    /// the result is 5 clockwise or 4 reversed.
    /// </summary>
    public int GetNearestTargetPathNode(Vector3 pos)
    {
        int index = GetNearestPathNode(pos);

        if (index == -1)
        {
            Debug.Log("no closed position found!");

            return -1;
        }

        // Both maxima start at 0, so an index stays -1 only if its list is empty or every angle is
        // exactly 0.
        angle1 = 0;
        angle2 = 0;

        Vector3 currentNodePos = pathNodes[index].transform.position;

        int maxAnglePreIndex = -1;
        int maxAngleNextIndex = -1;

        len = pathNodes[index].prePoints.Length;
        for (int i = 0; i < len; i++)
        {
            Vector3 prePointPos = pathNodes[index].prePoints[i].transform.position;

            // Angle at pos, not at the node: it compares the direction to the node with the
            // direction to the neighbour.
            tempFloat = Vector3.Angle(currentNodePos - pos, prePointPos - pos);
            if (angle1 < tempFloat)
            {
                angle1 = tempFloat;

                maxAnglePreIndex = i;
            }
        }

        len = pathNodes[index].nextPoints.Length;
        for (int i = 0; i < len; i++)
        {
            Vector3 nextPointPos = pathNodes[index].nextPoints[i].transform.position;

            tempFloat = Vector3.Angle(currentNodePos - pos, nextPointPos - pos);

            if (angle2 < tempFloat)
            {
                angle2 = tempFloat;

                maxAngleNextIndex = i;
            }
        }

        //从一边往另一边
        if (angle1 > angle2)
        {
            // On a tie the else branch is taken and the next side is used.
            return antiClockwise ? pathNodes[index].prePoints[maxAnglePreIndex].index : index;
        }
        //从另一边往这边
        else
        {
            return antiClockwise ? index : pathNodes[index].nextPoints[maxAngleNextIndex].index;
        }
    }

    /// <summary>
    /// Uses the same edge choice as GetNearestTargetPathNode. It then moves the car onto that
    /// edge's line, lifted by 0.5 plus its offsetY, and sets currentTargetIndex to the node ahead.
    /// It returns the edge vector in the driving direction, not normalized. With no nodes it
    /// returns the car's forward and moves nothing.
    /// </summary>
    public Vector3 SetResetPosition(XCarController carController) 
    {        
        Transform player = carController.transform;

        Vector3 pos = player.position;
        // The car's position at the moment of the call is the point that gets projected.
        int curPathNodeIndex = GetNearestPathNode(pos);
        if (curPathNodeIndex == -1)
        {
             return player.forward;
        }

        angle1 = 0;
        angle2 = 0;

        Vector3 curPathNodePos = pathNodes[curPathNodeIndex].transform.position;

        int maxAnglePreIndex = -1;
        int maxAngleNextIndex = -1;

        len = pathNodes[curPathNodeIndex].prePoints.Length;
        for (int i = 0; i < len; i++)
        {
            Vector3 prePointTransPos = pathNodes[curPathNodeIndex].prePoints[i].transform.position;

            tempFloat = Vector3.Angle(curPathNodePos - pos, prePointTransPos - pos);

            if (angle1 < tempFloat)
            {
                angle1 = tempFloat;

                maxAnglePreIndex = i;
            }
        }

        len = pathNodes[curPathNodeIndex].nextPoints.Length;
        for (int i = 0; i < pathNodes[curPathNodeIndex].nextPoints.Length; i++)
        {
            Vector3 nextPointTransPos = pathNodes[curPathNodeIndex].nextPoints[i].transform.position;

            tempFloat = Vector3.Angle(curPathNodePos - pos, nextPointTransPos - pos);

            if (angle2 < tempFloat)
            {
                angle2 = tempFloat;
                maxAngleNextIndex = i;
            }
        }

        // The projection is onto the infinite line through the two nodes, so a car beyond either
        // end lands past that node.
        if (angle1 > angle2)
        {
            Vector3 tempNode = pathNodes[curPathNodeIndex].prePoints[maxAnglePreIndex].transform.position;

            player.position = (0.5f + carController.offsetY) * Vector3.up + GetNearestPointOnLine(curPathNodePos, tempNode, pos);

            carController.currentTargetIndex = antiClockwise ? pathNodes[curPathNodeIndex].prePoints[maxAnglePreIndex].index : curPathNodeIndex;

            // Clockwise the car faces from the pre node toward the current node, and reversed the
            // opposite way.
            return antiClockwise ? tempNode - curPathNodePos : curPathNodePos - tempNode;
        }
        else
        {
            Vector3 tempNode = pathNodes[curPathNodeIndex].nextPoints[maxAngleNextIndex].transform.position;

            carController.currentTargetIndex = antiClockwise ? curPathNodeIndex : pathNodes[curPathNodeIndex].nextPoints[maxAngleNextIndex].index;
            
            player.position = (0.5f + carController.offsetY) * Vector3.up + GetNearestPointOnLine(tempNode, curPathNodePos, pos);

            return antiClockwise ? curPathNodePos - tempNode : tempNode - curPathNodePos;
        }
    }

    /// <summary>
    /// Same placement and target choice as SetResetPosition, but no heading is returned. When no
    /// node exists the car is left untouched.
    /// </summary>
    public void SetResetPositionNew(XCarController carController)
    {
        Transform player = carController.transform;

        Vector3 pos = player.position;

        int curPathNodeIndex = GetNearestPathNode(pos);
        
        if (curPathNodeIndex == -1)
        {
            return;
        }

        angle1 = 0;
        angle2 = 0;

        Vector3 curPathNodePos = pathNodes[curPathNodeIndex].transform.position;

        int maxAnglePreIndex = -1;
        int maxAngleNextIndex = -1;

        len = pathNodes[curPathNodeIndex].prePoints.Length;
        for (int i = 0; i < len; i++)
        {
            Vector3 prePointTransPos = pathNodes[curPathNodeIndex].prePoints[i].transform.position;

            tempFloat = Vector3.Angle(curPathNodePos - pos, prePointTransPos - pos);

            if (angle1 < tempFloat)
            {
                angle1 = tempFloat;
                maxAnglePreIndex = i;
            }
        }

        len = pathNodes[curPathNodeIndex].nextPoints.Length;
        for (int i = 0; i < pathNodes[curPathNodeIndex].nextPoints.Length; i++)
        {
            Vector3 nextPointTransPos = pathNodes[curPathNodeIndex].nextPoints[i].transform.position;

            tempFloat = Vector3.Angle(curPathNodePos - pos, nextPointTransPos - pos);

            if (angle2 < tempFloat)
            {
                angle2 = tempFloat;

                maxAngleNextIndex = i;
            }
        }

        Vector3 tempNode;
        if (angle1 > angle2)
        {
            tempNode = pathNodes[curPathNodeIndex].prePoints[maxAnglePreIndex].transform.position;

            carController.currentTargetIndex = antiClockwise ? pathNodes[curPathNodeIndex].prePoints[maxAnglePreIndex].index : curPathNodeIndex;

            player.position = (0.5f + carController.offsetY) * Vector3.up + GetNearestPointOnLine(curPathNodePos, tempNode, pos);
        }
        else
        {
            tempNode = pathNodes[curPathNodeIndex].nextPoints[maxAngleNextIndex].transform.position;

            carController.currentTargetIndex = antiClockwise ? curPathNodeIndex : pathNodes[curPathNodeIndex].nextPoints[maxAngleNextIndex].index;

            player.position = (0.5f + carController.offsetY) * Vector3.up + GetNearestPointOnLine(tempNode, curPathNodePos, pos); 
        }
    }

    /// <summary>
    /// Picks a random neighbour in the driving direction. Range with ints excludes the maximum, so
    /// any of the len entries can be chosen. Branches therefore split traffic at random.
    /// </summary>
    public int GetNextIndex(int index)
    {
        if (antiClockwise)
        {
            len = pathNodes[index].prePoints.Length;
            return pathNodes[index].prePoints[UnityEngine.Random.Range(0, len)].index;
        }
        else
        {
            len = pathNodes[index].nextPoints.Length;
            return pathNodes[index].nextPoints[UnityEngine.Random.Range(0, len)].index;
        }
    }

    // shoule be the nearest
    static Vector3 GetNearestPointOnLine(Vector3 start, Vector3 end, Vector3 pt)
    {
        // Projects pt onto the line through start and end. |line|·cos(angle) equals the dot
        // product of line with the unit direction. Example: start (0,0,0), end (10,0,0), pt
        // (3,0,4) gives length 5 and cos 0.6, so the result is (3,0,0).
        var line = pt - start;
        var dir = end - start;
        float angle = Vector3.Angle(line, dir);
        // The result is not clamped to the segment: pt (-2,0,1) gives (-2,0,0). If start equals
        // end, dir.normalized is zero and start is returned.
        return start + dir.normalized * (line.magnitude * Mathf.Cos(angle * Mathf.Deg2Rad));
    }

    // ================ 路网相关工具 ================== 

    public GameObject AddPathNode(Vector3 position)
    {
        // Editor tool that appends one node under the _Path root, creating the root if needed. The
        // new node is named "PathNode N" with a space, while FindAllPathNodes looks for
        // "PathNodeN". FixPathNodeData renames nodes to the second form.
        pathRoot = transform.FindChild("_Path");

        if (pathRoot == null)
        {
            AddPathRoot();
        }

        if (pathNodes == null)
        {
            pathNodes = new XRoadPathNode[1];
        }
        else
        {
            Array.Resize<XRoadPathNode>(ref pathNodes, pathNodes.Length + 1);
        }

        pathNodesLength = pathNodes.Length;

        // The name uses the new last index, so the first node is "PathNode 0".
        GameObject nodeObj = GameHelper.CreateEmptyGameObject(pathRoot, "PathNode " + (pathNodesLength - 1));

        nodeObj.transform.position = position;  

        XRoadPathNode pathNode = nodeObj.AddComponent<XRoadPathNode>();

        pathNodes[pathNodesLength - 1] = pathNode;
        pathNode.index = pathNodesLength - 1;

        // Each new node gets the previously last node as its pre node, so nodes added in a row
        // form a chain in creation order.
        if (pathNodes.Length > 1)
        {
            pathNodes[pathNodesLength - 1].SetPreNode(pathNodes[pathNodesLength - 2]);
        }
        return nodeObj;
    }

    void AddPathRoot()
    {
        GameObject rootObj = new GameObject("_Path");

        rootObj.transform.parent = transform;

        rootObj.transform.localPosition = Vector3.zero;

        pathRoot = rootObj.transform;
    }

    /// <summary>
    /// Multiplies nitro region, start point and path node positions by one uniform factor about the
    /// world origin. With the factor of 1 set here, every position stays unchanged.
    /// </summary>
    public void ScalePathNodeData()
    {
        if (pathNodes == null)
        {
            return;
        }

        // Start grid entries are not null-checked below, unlike nitro regions and path nodes.
        float scale = 1;
        for (int i = 0; i < nitroRegions.Length; i++)
        {
            if (nitroRegions[i] == null)
            {
                continue;
            }
            nitroRegions[i].transform.position = scale * nitroRegions[i].transform.position;
        }

        for (int j = 0; j < startingPointArray.Length; j++)
        {
            Transform[] trans = startingPointArray[j].startingPoints;

            for (int l = 0; l < trans.Length; l++)
            {
                trans[l].transform.position = scale * trans[l].transform.position;
            }
        }

        for (int i = 0; i < pathNodes.Length; i++)
        {
            if (pathNodes[i] == null)
            {
                continue;
            }

            pathNodes[i].transform.position = scale * pathNodes[i].transform.position;
        }
    }

    // 查找子叶子节点

    public void FindAllPathNodes()
    {
        // Rebuilds pathNodes from children found by name. A missing child leaves a null slot,
        // which FixPathNodeData later compacts away.
        pathNodes = new XRoadPathNode[pathNodesLength];

        for (int i = 0; i < pathNodesLength; i++)
        {
            // Matches only the renamed form "PathNodeN" written by FixPathNodeData, not the spaced
            // names from AddPathNode.
            Transform child = transform.FindChild("_Path/PathNode" + i);

            if (child != null)
            {
                pathNodes[i] = child.GetComponent<XRoadPathNode>();
            }
        }
    }

    /// <summary>
    /// Reverses the graph by swapping each node's pre and next lists, then turns every start point
    /// 180 degrees about y. FixPathNodeData then refreshes forwards, names and distances for the
    /// new direction.
    /// </summary>
    public void ReversePathNode()
    {
        for (int i = 0; i < pathNodesLength; i++)
        {
            if (pathNodes[i] == null)
            {
                continue;
            }

            // Swaps the array references, so each list keeps its own order.
            XRoadPathNode[] temp = pathNodes[i].prePoints;
            pathNodes[i].prePoints = pathNodes[i].nextPoints;
            pathNodes[i].nextPoints = temp;
        }

        for (int i = 0; i < startingPointArray.Length; i++)
        {
            for (int j = 0; j < startingPointArray[i].startingPoints.Length; j++)
            {
                // Only the y angle is kept and turned 180 degrees; x and z rotation are reset to
                // 0.
                Vector3 temp = startingPointArray[i].startingPoints[j].localEulerAngles;
                startingPointArray[i].startingPoints[j].localEulerAngles = new Vector3(0, temp.y + 180, 0);
            }
        }
        FixPathNodeData();
    }

    // 删除、调序
    public void FixPathNodeData()
    {
        // Returns only when there is neither an array nor a count.
        if (pathNodes == null && pathNodesLength == 0)
        {
            return;
        }

        // The steps run in this order: compact path nodes, compact NPC nodes, rebuild nitro lists,
        // rebuild start grids, rebuild roadblocks, fix each path node, then compute distances.
        minCheckPoints = 0;

        int counter = 0;

        // In-place compaction: counter is the next write slot and kept entries keep their order.
        // For example [A, null, B] becomes [A, B] after the resize below.
        for (int i = 0; i < pathNodes.Length; i++)
        {
            if (pathNodes[i] == null)
            {
                continue;
            }

            pathNodes[counter++] = pathNodes[i];
        }

        // The array shrinks only when at least one null was dropped.
        if (pathNodes.Length != counter)
        {
            Array.Resize<XRoadPathNode>(ref pathNodes, counter);
        }

        pathNodesLength = pathNodes.Length;

        // NPC nodes get the same compaction, while pathNodesLength already reflects the compacted
        // path nodes.
        if (npcNodeArray != null)
        {
            counter = 0;
            for (int i = 0; i < npcNodeArray.Length; i++)
            {
                if (npcNodeArray[i] == null)
                {
                    continue;
                }

                // Each NPC node is renamed by its compacted position before FixNode runs on it.
                npcNodeArray[i].name = "NPCNode" + counter;
                npcNodeArray[i].FixNode();

                npcNodeArray[counter++] = npcNodeArray[i];

            }

            if (counter != npcNodeArray.Length)
            {
                Array.Resize<XNodeNPC>(ref npcNodeArray, counter);
            }
        }

        // ===== nitros =======
        if (nosAccPosArray == null || nosAccPosArray.Length == 0 || nitroRegions == null || nitroRegions.Length == 0)
        {
            // Rebuilt only when either nitro list is empty. Both lists are then read from children
            // _NitroRegion0 to _NitroRegion2.
            nosAccPosArray = new Transform[3];
            int sectionCount = 0;
            int regionCount = 0;

            // The search stops at the first missing name. If _NitroRegion1 is absent,
            // _NitroRegion2 is ignored. Example: 0 and 1 present with 4 and 3 children give 2
            // sections and 7 regions.
            for (int i = 0; i < 3; i++)
            {
                nosAccPosArray[i] = transform.FindChild("_NitroRegion" + i);

                if (nosAccPosArray[i] != null)
                {
                    sectionCount = i + 1;
                    regionCount += nosAccPosArray[i].childCount;
                }
                else
                {
                    break;
                }
            }

            // Trims the three-slot array to the sections actually found.
            Array.Resize<Transform>(ref nosAccPosArray, sectionCount);

            nitroRegions = new Transform[regionCount];

            int regionIndex = 0;
            for (int i = 0; i < sectionCount; i++)
            {
                for (int j = 0; j < nosAccPosArray[i].childCount; j++)
                {
                    nitroRegions[regionIndex++] = nosAccPosArray[i].GetChild(j);
                }
            }
        }

        // Compacts the section parents and renames each by its new position, so later name lookups
        // match.
        if (nosAccPosArray != null)
        {
            int index = 0;

            for (int i = 0; i < nosAccPosArray.Length; i++)
            {
                if (nosAccPosArray[i] == null)
                {
                    continue;
                }

                // The rename comes before the move, so the name always matches the slot it lands
                // in.
                nosAccPosArray[i].name = "_NitroRegion" + index;
                nosAccPosArray[index++] = nosAccPosArray[i];
            }

            if (index != nosAccPosArray.Length)
            {
                Array.Resize<Transform>(ref nosAccPosArray, index);
            }
        }

        // Turns each region that still carries a SphereCollider on itself into an empty marker in
        // the same slot. Every iteration advances counter by one, so counter always equals i+1.
        // Null entries and entries without a collider therefore stay where they are.
        counter = 0;
        for (int i = 0; i < nitroRegions.Length; i++)
        {
            if (nitroRegions[i] == null || nitroRegions[i].GetComponent<SphereCollider>() == null)
            {
                counter++;
                continue;
            }

            // isBlue is fixed to false here, so every converted marker is named "NOSYellow" and
            // AddNOSAccel spawns the yellow pickup there.
            bool isBlue = false;

            nitroRegions[i].name = isBlue ? "NOSBlue" : "NOSYellow";
            GameObject obj = GameHelper.CreateEmptyGameObject(nitroRegions[i], nitroRegions[i].name);
            obj.transform.parent = nitroRegions[i].parent;
            // The marker was moved to the region's parent on the line above, so it survives this
            // destroy of the region object.
            DestroyImmediate(nitroRegions[i].GetComponent<SphereCollider>().gameObject);

            // Writes the marker into the slot of the region it replaces.
            nitroRegions[counter++] = obj.transform;
        }

        if (counter != nitroRegions.Length)
        {
            Array.Resize<Transform>(ref nitroRegions, counter);
        }

        // ===== starting points =====
        if (startingPointArray == null || startingPointArray.Length==0)
        {
            // Rebuilt only when empty, from _StartingPoint0 to _StartingPoint2, stopping at the
            // first missing one. Each section then looks up six children, StartingPoint0 to
            // StartingPoint5.
            Transform[] startingPointRoot = new Transform[3];
            int sectionCount = 0;

            for (int i = 0; i < 3; i++)
            {
                startingPointRoot[i] = transform.FindChild("_StartingPoint" + i);

                if (startingPointRoot[i] != null)
                {
                    sectionCount = i + 1;
                }
                else
                {
                    break;
                }
            }

            startingPointArray = new StartingPointArray[sectionCount];

            for (int i = 0; i < sectionCount; i++)
            {
                startingPointArray[i]=new StartingPointArray();
                // Missing children become null slots, which the loop below compacts away.
                startingPointArray[i].startingPoints = new Transform[6];

                for (int j = 0; j < 6; j++)
                {
                    startingPointArray[i].startingPoints[j] = startingPointRoot[i].FindChild("StartingPoint" + j);
                }
            }
        }

        // For each section, compacts the points, renames them by position and snaps each onto the
        // road.
        for (int i = 0; i < startingPointArray.Length; i++)
        {
            if (startingPointArray[i].startingPoints == null)
            {
                continue;
            }

            int pointCount = 0;
            for (int j = 0; j < startingPointArray[i].startingPoints.Length; j++)
            {
                Transform trans = startingPointArray[i].startingPoints[j];
                if (trans == null)
                {
                    continue;
                }

                // Names follow the compacted position, so skipping a null slot shifts the numbers
                // of later points.
                trans.name = "StartingPoint" + pointCount;

                // >>fixing the position
                RaycastHit hit;
                // The ray starts 1000 units above the point and only hits the road layer. On a
                // miss the point keeps its position and a message is logged.
                int road = 1 << (Var.LAYER_Road);
                if (Physics.Raycast(trans.position + Vector3.up * 1000, Vector3.down, out hit, 300000, road))
                {
                    trans.position = hit.point;
                }
                else
                {
                    Debug.Log("shit no road detected!");
                }

                startingPointArray[i].startingPoints[pointCount] = trans;
                pointCount++;
            }

            if (pointCount != startingPointArray[i].startingPoints.Length)
            {
                Array.Resize<Transform>(ref startingPointArray[i].startingPoints, pointCount);
            }
        }

        // Rebuilt when there are not exactly two blocks per section. Section 1's pair is looked up
        // as "StartLineBlock10" and "StartLineBlock11", and SetDataLevel uses slot 2i clockwise
        // and 2i+1 reversed.
        if (roadBlocks == null || roadBlocks.Length != 2 * startingPointArray.Length)
        {
            int kinds = startingPointArray.Length;
            roadBlocks = new Transform[kinds * 2];
            for (int i = 0; i < kinds; i++)
            {
                roadBlocks[i * 2] = transform.FindChild("StartLineBlock" + i + "0");
                roadBlocks[i * 2 + 1] = transform.FindChild("StartLineBlock" + i + "1");
            }
        }

        if (roadBlocks != null)
        {
            // After this compaction, blocks 2i and 2i+1 belong to section i only if no earlier
            // slot was null.
            int blockCount = 0;
            for (int i = 0; i < roadBlocks.Length; i++)
            {
                if (roadBlocks[i] == null)
                {
                    continue;
                }

                roadBlocks[blockCount++] = roadBlocks[i];
            }

            if (blockCount != roadBlocks.Length)
            {
                Array.Resize<Transform>(ref roadBlocks, blockCount);
            }
        }

        //>>>>> path nodes
        float maxLength=0;
        // maxLength and maxName hold the longest edge's squared length and the name of its node,
        // logged at the end.
        string maxName= String.Empty;

        // Starts with no null check, so it relies on the path-node compaction above.
        for (int i = 0, len = pathNodes.Length; i < len; i++)
        {
            pathNodes[i].index = i;
            pathNodes[i].name = "PathNode" + i;

            // Distances are set to MaxValue here and filled in by CalcDisToEndXPathNode at the
            // end.
            pathNodes[i].disToEnd = float.MaxValue;
            pathNodes[i].disToEndR = float.MaxValue;
            if (pathNodes[i].isCheckPoint)
            {
                minCheckPoints++;
            }

            // >>fixing the position
            RaycastHit hit;
            int road = 1 << (Var.LAYER_Road);
            if (Physics.Raycast(pathNodes[i].transform.position + Vector3.up * 1000, Vector3.down, out hit, 300000, road))
            {
                pathNodes[i].transform.position = hit.point;
            }
            else
            {
                Debug.Log("shit no road detected!");
            }

            float curLength = 0;
            if (pathNodes[i].nextPoints != null)
            {
                int currIndex = 0;
                for (int j = 0; j < pathNodes[i].nextPoints.Length; j++)
                {
                    if (pathNodes[i].nextPoints[j] == null)
                    {
                        continue;
                    }

                    // Each next neighbour also records this node as its pre node, and the pre loop
                    // below does the reverse. Links authored on only one side thus end up on both
                    // nodes.
                    pathNodes[i].nextPoints[j].SetPreNode(pathNodes[i]);
                    pathNodes[i].nextPoints[currIndex] = pathNodes[i].nextPoints[j];

                    // Squared length of this edge, compared against the longest one seen so far.
                    curLength = (pathNodes[i].transform.position - pathNodes[i].nextPoints[j].transform.position).sqrMagnitude;
                    if (curLength>maxLength)
                    {
                        maxName=pathNodes[i].name;
                        maxLength = curLength;
                    }

                    currIndex++;
                }

                if (pathNodes[i].nextPoints.Length != currIndex)
                {
                    Array.Resize<XRoadPathNode>(ref pathNodes[i].nextPoints, currIndex);
                }

                // update the forwards of the current node
                if (pathNodes[i].nextPoints.Length == 1)
                {
                    // A node with one next neighbour faces that neighbour.
                    pathNodes[i].transform.forward = (pathNodes[i].nextPoints[0].transform.position - pathNodes[i].transform.position).normalized;
                }
                else if (pathNodes[i].nextPoints.Length > 1)
                {
                    // A branching node faces the midpoint of its first two next neighbours. Any
                    // third neighbour is ignored.
                    pathNodes[i].transform.forward = ((pathNodes[i].nextPoints[0].transform.position + pathNodes[i].nextPoints[1].transform.position)/2 - pathNodes[i].transform.position).normalized;
                }
            }

            if (pathNodes[i].prePoints != null)
            {
                int currIndex = 0;
                for (int j = 0; j < pathNodes[i].prePoints.Length; j++)
                {
                    if (pathNodes[i].prePoints[j] == null)
                    {
                        continue;
                    }

                    // Mirror of the next-point loop: the pre neighbour records this node as a next
                    // node, and null entries are compacted out.
                    pathNodes[i].prePoints[j].SetNextNode(pathNodes[i]);
                    pathNodes[i].prePoints[currIndex] = pathNodes[i].prePoints[j];

                    curLength = (pathNodes[i].transform.position - pathNodes[i].prePoints[j].transform.position).sqrMagnitude;

                    if (curLength>maxLength)
                    {
                        maxName=pathNodes[i].name;
                        maxLength = curLength;
                    }

                    currIndex++;
                }

                if (currIndex != pathNodes[i].prePoints.Length)
                {
                    Array.Resize<XRoadPathNode>(ref pathNodes[i].prePoints, currIndex);
                }
            }
        }

        // Runs last, once all links are final. It does nothing until SetDataLevel has set the
        // start points.
        CalcDisToEndXPathNode();
        Debug.Log("fix finished!"+maxLength+"  "+maxName);
    }

    public void CalcDisToEndXPathNode()
    {
        // Without a chosen start grid there is no end point to measure from.
        if (currentStartPoints == null || currentStartPoints.Length == 0)
        {
            return;
        }

        Debug.Log("===calc dis to end: [" + currentStartPoints + "]  " + currentStartPoints.Length);

        // The target node ahead of the first start point decides where distance zero is placed.
        int index = GetNearestTargetPathNode(currentStartPoints[0].position);

        Debug.Log("===calc dis to end: " + index);
        if (index == -1)
        {
            Debug.LogError("calc dis to end x pathNode error");
            return;
        }

        // Clears both directions before each run, so values from an earlier level cannot be
        // reused.
        for (int i = 0; i < pathNodesLength; i++)
        {
            pathNodes[i].disToEnd = float.MaxValue;
            pathNodes[i].isDisToEndCalced = false;

            pathNodes[i].disToEndR = float.MaxValue;
            pathNodes[i].isDisToEndRCalced = false;
        }

        // Clockwise: the seed is the first pre neighbour of the target node, just behind the line,
        // at distance 0. Distances then spread backward through pre links. A node is finalized
        // only after all its next neighbours are, taking the minimum of edge length plus their
        // distance. Example: chain A→B→C seeded at C gives B = |BC| and A = |AB| + |BC|.
        if (!antiClockwise)
        {
            bool allPreCalced = false;
            Queue queue = new Queue();

            // Only the first pre neighbour is used as the seed, even at a merge.
            XRoadPathNode nPathNode = pathNodes[index].prePoints[0];
            nPathNode.disToEnd = 0;
            nPathNode.isDisToEndCalced = true;

            queue.Enqueue(nPathNode);

            while (queue.Count > 0)
            {
                XRoadPathNode cPathNode = (XRoadPathNode)queue.Dequeue();

                for (int i = 0; i < cPathNode.prePoints.Length; i++)
                {
                    XRoadPathNode prePathNode = cPathNode.prePoints[i];

                    if (prePathNode.isDisToEndCalced)
                    {
                        continue;
                    }
                    // Any node with a next neighbour that never gets finalized stays at MaxValue.
                    allPreCalced = true;
                    for (int j = 0; j < prePathNode.nextPoints.Length; j++)
                    {
                        XRoadPathNode nextPathNode = prePathNode.nextPoints[j];

                        if (nextPathNode.isDisToEndCalced)
                        {
                            tempFloat = Vector3.Distance(prePathNode.transform.position, nextPathNode.transform.position);

                            // Values from already-finalized neighbours may be written before the
                            // loop breaks. Because these values are final, the minimum is still
                            // correct when the node is completed later.
                            if (tempFloat + nextPathNode.disToEnd < prePathNode.disToEnd)
                            {
                                prePathNode.disToEnd = tempFloat + nextPathNode.disToEnd;
                            }
                        }
                        else
                        {
                            allPreCalced = false;
                            break;
                        }
                    }

                    // A node that fails this check is not queued now. It is tried again whenever
                    // another of its next neighbours is dequeued.
                    if (allPreCalced)
                    {
                        prePathNode.isDisToEndCalced = true;
                        queue.Enqueue(prePathNode);
                    }
                }
            }
        }
        else
        {
            // Reversed direction: the mirror of the loop above, using disToEndR. It seeds at the
            // target's first next neighbour and spreads forward through next links.
            bool allPreCalced = false;
            Queue queue = new Queue();

            // The seed is already finalized, so coming around a loop stops at it instead of
            // revisiting it.
            XRoadPathNode nPathNode = pathNodes[index].nextPoints[0];
            nPathNode.disToEndR = 0;
            nPathNode.isDisToEndRCalced = true;

            queue.Enqueue(nPathNode);

            while (queue.Count > 0)
            {
                XRoadPathNode cPathNode = (XRoadPathNode)queue.Dequeue();

                for (int i = 0; i < cPathNode.nextPoints.Length; i++)
                {
                    XRoadPathNode nextPathNode = cPathNode.nextPoints[i];

                    if (nextPathNode.isDisToEndRCalced)
                    {
                        continue;
                    }
                    allPreCalced = true;

                    for (int j = 0; j < nextPathNode.prePoints.Length; j++)
                    {
                        XRoadPathNode prePathNode = nextPathNode.prePoints[j];

                        if (prePathNode.isDisToEndRCalced)
                        {
                            tempFloat = Vector3.Distance(prePathNode.transform.position, nextPathNode.transform.position);

                            if (tempFloat + prePathNode.disToEndR < nextPathNode.disToEndR)
                            {
                                nextPathNode.disToEndR = tempFloat + prePathNode.disToEndR;
                            }
                        }
                        else
                        {
                            allPreCalced = false;
                            break;
                        }
                    }

                    if (allPreCalced)
                    {
                        nextPathNode.isDisToEndRCalced = true;
                        queue.Enqueue(nextPathNode);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws each next link as a red line half a unit above the nodes, so the graph direction shows
    /// in the scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        if (pathNodes == null)
        {
            return;
        }

        for (int i = 0; i < pathNodes.Length; i++)
        {
            XRoadPathNode pathNode = pathNodes[i];
            if (pathNode != null && pathNode.nextPoints != null)
            {
                // Null next entries are skipped, so half-edited graphs still draw.
                Gizmos.color = Color.red;
                for (int j = 0; j < pathNode.nextPoints.Length; j++)
                {
                    if (pathNode.nextPoints[j] == null)
                    {
                        continue;
                    }

                    Vector3 posA = pathNode.transform.position + Vector3.up * 0.5f;
                    Vector3 posB = pathNode.nextPoints[j].transform.position + Vector3.up * 0.5f;

                    Gizmos.DrawLine(posA, posB);
                }
            }
        }
    }

    // ================= Nitro Region ================== 
    public GameObject AddNitroRegion(Vector3 position,int type)
    {
        // Editor tool. It looks for a root named "_NitroRegion" with no number, unlike the
        // _NitroRegionN sections read by FixPathNodeData.
        nitroRegionRoot = transform.FindChild("_NitroRegion");

        if (nitroRegionRoot == null)
        {
            AddNitroRegionRoot();
        }

        // nitro 位置
        int count = nitroRegions == null ? 0 : nitroRegions.Length;
        // Grows the list by one. count is the old length and becomes the slot of the new region.
        if (nitroRegions == null)
        {
            nitroRegions = new Transform[1];
        }
        else
        {
            Array.Resize<Transform>(ref nitroRegions, count + 1);
        }

        // Type 0 picks the blue prefab and any other value the yellow one, but the name always
        // uses the blue prefab's name plus count.
        GameObject obj = GameHelper.CreateGameObjectNoIdentity(type == 0 ? nitroPrefabBlue : nitroPrefabYellow, nitroRegionRoot, nitroPrefabBlue.name + count);
        obj.transform.position = position + Vector3.up;

        obj.layer = Var.LAYER_NOSEffect;
        nitroRegions[count] = obj.transform;

        return obj;
    }

    /// <summary>
    /// Adds a nitro region with given position, local angles and scale, unless an existing region
    /// lies within 1 unit. In that case it returns null and adds nothing. The blue prefab is always
    /// used and there is no upward offset.
    /// </summary>
    public GameObject AddNitroRegionFromXML(Vector3 position,Vector3 angles,Vector3 scale)
    {
        nitroRegionRoot = transform.FindChild("_NitroRegion");

        if (nitroRegionRoot == null)
        {
            AddNitroRegionRoot();
        }

        // nitro 位置
        int count = nitroRegions == null ? 0 : nitroRegions.Length;

		// count was taken before growing, so only existing regions are compared.
		for (int i = 0; i < count; i++) {
			Vector3 delta=nitroRegions[i].position-position;
			if(delta.magnitude<1f)
			{
				//duplicated.
				Debug.Log("nitroregion at same position exits, not add anymore");
				return null;
			}
		}

        if (nitroRegions == null)
        {
            nitroRegions = new Transform[1];
        }
        else
        {
            Array.Resize<Transform>(ref nitroRegions, count + 1);
        }

		// Named "NOSBlue" plus its slot index.
		GameObject obj = GameHelper.CreateGameObjectNoIdentity (nitroPrefabBlue, nitroRegionRoot, "NOSBlue" + count);
        obj.transform.position = position;
		obj.transform.localEulerAngles = angles;
		obj.transform.localScale = scale;

        obj.layer = Var.LAYER_NOSEffect;
        nitroRegions[count] = obj.transform;

        return obj;
    }

    /// <summary>
    /// Creates the "_NitroRegion" root on the nitro-effect layer at the component's origin.
    /// </summary>
    void AddNitroRegionRoot()
	{        
        GameObject rootObj = new GameObject("_NitroRegion");
        rootObj.transform.parent = transform;
        rootObj.layer = Var.LAYER_NOSEffect;
        rootObj.transform.localPosition = Vector3.zero;

        nitroRegionRoot = rootObj.transform;
	}

    /// <summary>
    /// Editor tool that always appends to section 0. It creates the root and the section entry when
    /// missing. Names carry a space ("StartingPoint 0"), which FixPathNodeData later renames to
    /// "StartingPoint0".
    /// </summary>
    public GameObject AddStartingPoint(Vector3 position)
    {
        // mapsection
        startingPointRoot = transform.FindChild("_StartingPoint" + 0);

        // AddStartingPointRoot sets startingPointRoot, so the parent below is valid either way.
        if (startingPointRoot == null)
        {
            AddStartingPointRoot(0);
        }

        // starting points
        if (startingPointArray == null || startingPointArray.Length == 0)
        {
            startingPointArray = new StartingPointArray[1];
            startingPointArray[0] = new StartingPointArray();
        }

        // Grows section 0's list by one. The new point always goes in the last slot.
        if (startingPointArray[0].startingPoints == null)
        {
            startingPointArray[0].startingPoints = new Transform[1];
        }
        else
        {
            Array.Resize<Transform>(ref startingPointArray[0].startingPoints, startingPointArray[0].startingPoints.Length + 1);
        }

        Transform[] startPoints = startingPointArray[0].startingPoints;

        // 더하기
        GameObject obj = new GameObject("StartingPoint" + " " + (startPoints.Length - 1));
        // The slot is filled before the object is parented. Both refer to the same transform.
        startPoints[startPoints.Length - 1] = obj.transform;

        obj.AddComponent<XNodeHandle>();

        obj.transform.parent = startingPointRoot;
        obj.transform.position = position;

        return obj;  
    }

    /// <summary>
    /// Appends a start point to section index with given angles, and stores offset on its handle.
    /// The section entry must already exist, because this method does not create or grow
    /// startingPointArray.
    /// </summary>
    public GameObject AddStartingPointFromXML(int index,Vector3 position, Vector3 angles,float offset)
    {
        // mapsection
        startingPointRoot = transform.FindChild("_StartingPoint" + index);

        if (startingPointRoot == null)
        {
            AddStartingPointRoot(index);
        }

        // A null list starts with one slot, and an existing one grows by one.
        if (startingPointArray[index].startingPoints == null)
        {
            startingPointArray[index].startingPoints = new Transform[1];
        }
        else
        {
            Array.Resize<Transform>(ref startingPointArray[index].startingPoints, startingPointArray[index].startingPoints.Length + 1);
        }

        Transform[] startPoints = startingPointArray[index].startingPoints;

        GameObject obj = new GameObject("StartingPoint" + " " + (startPoints.Length - 1));

        startPoints[startPoints.Length - 1] = obj.transform;
        obj.transform.parent = startingPointRoot;
        obj.transform.position = position;
		obj.transform.localEulerAngles = angles;

        // offset is stored on the handle attached here.
        XNodeHandle handler=obj.AddComponent<XNodeHandle>();
		handler.offset = offset;
        return obj;
    }

    void AddStartingPointRoot(int index)
    {
        GameObject rootObj = new GameObject("_StartingPoint" + index);
        rootObj.transform.parent = transform;
        rootObj.transform.localPosition = Vector3.zero;

        startingPointRoot = rootObj.transform;  
    }

    /// <summary>
    /// Editor tool that appends an NPC node under "_NPCRoot", creating that root on the default
    /// layer if missing.
    /// </summary>
    public GameObject AddNPCNode(Vector3 position)
    {
        // mapsection
        npcNodeRoot = transform.FindChild("_NPCRoot");

        if (npcNodeRoot == null)
        {
            GameObject rootObj = new GameObject("_NPCRoot");
            rootObj.transform.parent = transform;
            rootObj.layer = Var.LAYER_Default;
            rootObj.transform.localPosition = Vector3.zero;

            npcNodeRoot = rootObj.transform;
        }

        // npc nodes
        int count = npcNodeArray == null ? 0 : npcNodeArray.Length;
        // Grows the array by one. count is the old length and becomes the new node's slot and name
        // number.
        if (npcNodeArray == null)
        {
            npcNodeArray = new XNodeNPC[1];
        }
        else
        {
            Array.Resize<XNodeNPC>(ref npcNodeArray, count + 1);
        }

        // position
        GameObject obj = GameHelper.CreateEmptyGameObject(npcNodeRoot, "NPCNode" + count);
        // The node object sits one unit above the given position.
        obj.transform.position = position + Vector3.up;
       
		obj.layer = Var.LAYER_Default;
        npcNodeArray[count] = obj.AddComponent<XNodeNPC>();
        // The node's own path node gets the original position, without the one-unit lift.
        npcNodeArray[count].AddPathNode(position);

        return obj;
    }
}

/*
 * Runs a level-based 2D puzzle. It spawns a level prefab under the room, times the run, and
 * removes the level when it is completed. In Loops, the first two entries are painted blue and the
 * last two orange, and touching one loop sends the object to the other loop of the same colour.
 * SwitchGravity rotates the room and the player in opposite directions and reorders Loops so the
 * colour pairs follow the rotation. LoopPosition is called by loop triggers: it finds the exit
 * point, moves the object there and turns its velocity to point out of the exit. SpawnLevel must
 * run first, because it fills Loops and activeLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameManager : MonoBehaviour
{
    [Header("Looping")]
    //Note that the werld loops effectively as up movement will wrap to bottom, right moevement wraps to leeft etc.
    public List<GameObject> Loops = new List<GameObject>();

    /// <summary>
    /// UpdateSprites paints these colours on each loop's first-child SpriteRenderer. LoopPosition
    /// and the 0/180 branch of SwitchGravity compare against them to pair loops.
    /// </summary>
    public Color blueColor;
    public Color orangeColor;
    

    //Deal with player teleporting
    [HideInInspector]
    public bool isTeleporting = false;

    /// <summary>
    /// Layers counted as solid. IsGrounded and the spawn-point overlap test in LoopPosition use
    /// them.
    /// </summary>
    [SerializeField]
    private LayerMask jumpLayer;

    [Header("Level")]
    public List<GameObject> levelList;
    /// <summary>
    /// Instance of the current level prefab; Restart and LevelComplete destroy it.
    /// </summary>
    private GameObject activeLevel;
    public GameObject playerObject;

    public GameObject room;

    /// <summary>
    /// One-based: SpawnLevel loads levelList[currentLevel-1], so a value of 1 loads the first
    /// prefab.
    /// </summary>
    public int currentLevel = 1;

    //UI

    [Header("UI")]
    public GameObject IngameUI;
    public GameObject LevelCompleteUI;
    public TextMeshProUGUI levelUI;
    public TextMeshProUGUI timer;
    private bool timerRunning = false;
    /// <summary>
    /// Nothing here resets this value, so the timer keeps adding across levels, and LevelComplete
    /// reports the running total as the final time.
    /// </summary>
    private float time = 0;

    void Start()
    {
        SpawnLevel();
    }

    void Update()
    {
        // Debug key: swaps the loops named Right and Down, then repaints so the colours follow the
        // new order.
        if (Input.GetKeyDown(KeyCode.P))
        {
            ChangeOrder("Right","Down");
            UpdateSprites();
        }
        if (timerRunning)
        {
            
            time += Time.deltaTime;
            // Rounds to two decimals, e.g. 12.3456 → 1234.56 → 1235 → 12.35.
            timer.text = (Mathf.Round(time*100)/100).ToString();
        }
    }

    private bool IsGrounded(GameObject objectCheck)
    {
        // Casts the object's own collider box 0.1 units downward. It is true when a jumpLayer
        // collider lies just below.
        return Physics2D.BoxCast(objectCheck.GetComponent<Collider2D>().bounds.center, objectCheck.GetComponent<Collider2D>().bounds.size, 0f, Vector2.down, .1f, jumpLayer);
    }

    /// <summary>
    /// Swaps the list positions of the two loops with the given names. If a name is missing,
    /// FindIndex returns -1 and the indexer throws.
    /// </summary>
    public void ChangeOrder(string FirstSwap, string SecondSwap)
    {
        GameObject first = Loops.Find(obj => obj.name == FirstSwap);
        GameObject second = Loops.Find(obj => obj.name == SecondSwap);

        int fIndex = Loops.FindIndex(obj => obj.name == FirstSwap);
        int sIndex = Loops.FindIndex(obj => obj.name == SecondSwap);
        Loops[sIndex] = first;
        Loops[fIndex] = second;

    }

    public void Restart()
    {
        // Rotations are reset before the new level is spawned, so the level starts upright.
        playerObject.transform.localEulerAngles = new Vector3(0,0,0);
        room.transform.localEulerAngles = new Vector3(0,0,0);

        // Destroy takes effect at the end of the frame, so the old and new level instances coexist
        // until then.
        Destroy(activeLevel);
        SpawnLevel();
    }
    public void SpawnLevel()
    {

        // Parented to room, so the level turns with it when SwitchGravity rotates the room.
        activeLevel = Instantiate(levelList[currentLevel-1], room.transform);
        activeLevel.SetActive(true);
        activeLevel.transform.position = new Vector2(0,0);

        //Get spawn position
        Level_Data data = activeLevel.GetComponent<Level_Data>();

        //Reset Loops to tempate
        Loops = data.loopSetup;

        // Loops now refers to the level's own loopSetup list, so later reorders change that list.
        playerObject.transform.position = data.spawnPosition.position;

        //UI

        IngameUI.SetActive(true);
        levelUI.text = "Level " + currentLevel;

        // The timer resumes from the accumulated time. UpdateSprites recolours according to the
        // level's loop order.
        timerRunning = true;
        UpdateSprites();
    }
    public void LevelComplete()
    {
        timerRunning = false;
        // Advancing here means the next SpawnLevel call loads the following prefab.
        currentLevel++;
        // Past the last level, child 0's text becomes the completion title, child 2 is hidden, and
        // child 1 shows the rounded total time.
        if (currentLevel > levelList.Count)
        {
            LevelCompleteUI.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Game Completed!";
            LevelCompleteUI.transform.GetChild(2).gameObject.SetActive(false);
            LevelCompleteUI.transform.GetChild(1).gameObject.SetActive(true);
            LevelCompleteUI.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = "Final Time: " + (Mathf.Round(time*100)/100).ToString();

        }

        IngameUI.SetActive(false);
        LevelCompleteUI.SetActive(true);

        playerObject.transform.localEulerAngles = new Vector3(0,0,0);
        room.transform.localEulerAngles = new Vector3(0,0,0);

        // The level is only destroyed here; something else must call SpawnLevel to load the next
        // one.
        Destroy(activeLevel);
    }

    public void SwitchGravity(float degrees)
    {
        // Velocity is cleared so motion from the old orientation does not carry into the new one.
        playerObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // The player and the room receive opposite angles.
        playerObject.transform.localEulerAngles = new Vector3(0,0,-degrees);
        room.transform.localEulerAngles = new Vector3(0,0,degrees);
        
        // Moves the last loop to the front. If entries 2 and 3 lie on the same axis (both
        // Left/Right or both Down/Top), entry 2 is moved to the front first. E.g. [A,B,Left,Right]
        // → [Left,A,B,Right] → [Right,Left,A,B].
        if (degrees == -90)
        {
            GameObject bottom = Loops[Loops.Count-1];

            if ((Loops[2].name == "Right" || Loops[2].name == "Left") && (Loops[3].name == "Right" || Loops[3].name == "Left") || (Loops[2].name == "Down" || Loops[2].name == "Top") && (Loops[3].name == "Down" || Loops[3].name == "Top"))
            {
                GameObject swap = Loops[2];
                Loops.Remove(swap);
                Loops.Insert(0,swap);
            }
            
           
            Loops.Remove(bottom);
            Loops.Insert(0,bottom);
            
        }
        // Mirror of the -90 case: moves the first loop to the end. If entries 0 and 1 share an
        // axis, entry 1 is moved to the end first. E.g. [Left,Right,C,D] → [Left,C,D,Right] →
        // [C,D,Right,Left].
        if(degrees == 90)
        {
            GameObject top = Loops[0];
            Debug.Log(Loops[0]);
            Debug.Log(Loops[0].name == "Right" && Loops[1].name == "Left");
            Debug.Log(Loops[0].name == "Down" && Loops[1].name == "Top");
            Debug.Log((Loops[0].name == "Right" && Loops[1].name == "Left") || (Loops[0].name == "Down" && Loops[1].name == "Top"));
            Debug.Log((Loops[0].name == "Right" || Loops[0].name == "Left") && (Loops[1].name == "Right" || Loops[1].name == "Left") || (Loops[0].name == "Down" || Loops[0].name == "Top") && (Loops[1].name == "Down" || Loops[1].name == "Top"));
            if ((Loops[0].name == "Right" || Loops[0].name == "Left") && (Loops[1].name == "Right" || Loops[1].name == "Left") || (Loops[0].name == "Down" || Loops[0].name == "Top") && (Loops[1].name == "Down" || Loops[1].name == "Top"))
            {
                Debug.Log("Test");
                GameObject swap = Loops[1];
                Loops.Remove(swap);
                Loops.Add(swap);
            }
            Loops.Remove(top);
            Loops.Add(top);
            
        }

        if(degrees == 180 || degrees == 0)
        {
            

            // Returns early, without repainting, when entries 0 and 1 already share a colour.
            // Otherwise it swaps the first pair with the second pair.
            if (Loops[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color == blueColor && Loops[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color == blueColor || Loops[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color == orangeColor && Loops[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color == orangeColor)
            {
                return;
            }
            GameObject swap1 = Loops[0];
            GameObject swap2 = Loops[1];

            Loops[0] = Loops[2];
            Loops[1] = Loops[3];
            
            Loops[2] = swap1;
            Loops[3] = swap2;
            

        }
        UpdateSprites();


    }

    /// <summary>
    /// Renames each loop by its world position relative to the origin. The x test comes first, so
    /// only loops with x exactly 0 become Top or Down, and a loop at the origin keeps its name.
    /// </summary>
    public void ChangeSpriteNames()
    {
        foreach (GameObject g in Loops)
        {   //Might not be the actual thing, but this is how we have been determining what the edges are.
            if (g.transform.position.x < 0f )
            {
                g.name = "Left";
                
            }   
            else if (g.transform.position.x > 0)
            {
                g.name = "Right";
            }
            else if (g.transform.position.y > 0)
            {
                g.name = "Top";
                
            }
            else if (g.transform.position.y < 0)
            {
                g.name = "Down";
            }


        }
    }

    /// <summary>
    /// Colour is set by list position, not by object: indices 0–1 are blue and 2–3 orange, so
    /// reordering Loops changes which loops pair up. This needs at least four entries, and entries
    /// past index 3 are left as they are.
    /// </summary>
    public void UpdateSprites()
    {
        Loops[0].transform.GetChild(0).GetComponent<SpriteRenderer>().color = blueColor;
        Loops[1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = blueColor;
        Loops[2].transform.GetChild(0).GetComponent<SpriteRenderer>().color = orangeColor;
        Loops[3].transform.GetChild(0).GetComponent<SpriteRenderer>().color = orangeColor;
    }

    

    public void LoopPosition(GameObject Player, GameObject collidedObject)
    {
        StopCoroutine(ToggleColliders());
        // Turns every loop collider off for 0.1 s, so the object does not set off the exit loop it
        // arrives in.
        StartCoroutine(ToggleColliders());
        if (Player.name == "Player") { isTeleporting = true;}
        
        //Take the opposite side to collidedObject. For the collidedObject we need to check its CLOSEST EDGE to the player. 

        //Find the opposite of the collided object.
        
        GameObject exit = Loops.Find(obj => obj.name != collidedObject.name && collidedObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color == obj.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color);
        //Calculate where the player needs to spawn
        //Teleport the player using transform. No movement stuff.
        
        
        //Get the spawn position of the new loop.
        

        Vector2 spawnPosition = GetSpawnPos(exit, Player);

        // The exit above is the first other loop whose colour matches the collided one.
        // GetSpawnPos returns a point just inside that loop, centred along it. addVal is the
        // contact point on the collided edge: y for Left/Right, x for Top/Down.
        float addVal;
        
        if (collidedObject.name == "Left" || collidedObject.name == "Right")
        {
            addVal = collidedObject.GetComponent<Collider2D>().ClosestPoint(Player.transform.position).y;
        }
        else
        {
            addVal = collidedObject.GetComponent<Collider2D>().ClosestPoint(Player.transform.position).x;
        }
        // Shifts the spawn point along the exit by addVal, with a sign set by the pair of edges.
        // E.g. entering Left at y=2 and leaving Right gives y = centre + 2. Pairs not listed leave
        // the point centred.
        switch (collidedObject.name)
        {
            case "Left":
                switch (exit.name)
                {
                    case "Right": spawnPosition.y = spawnPosition.y + addVal; break;
                    case "Top": spawnPosition.x = spawnPosition.x - addVal; break;
                    case "Down": spawnPosition.x = spawnPosition.x  + addVal; break;
                }
                break;
            case "Right":
            switch (exit.name)
                {
                    case "Left": spawnPosition.y = spawnPosition.y + addVal; break;
                    case "Top": spawnPosition.x = spawnPosition.x + addVal; break;
                    case "Down": spawnPosition.x = spawnPosition.x - addVal; break;
                }
            break;
            case "Top":
                switch (exit.name)
                {
                    case "Right": spawnPosition.y = spawnPosition.y  + addVal; break;
                    case "Left": spawnPosition.y = spawnPosition.y - addVal; break;
                    case "Down": spawnPosition.x = spawnPosition.x + addVal; break;
                }
            break;
            case "Down":
            switch (exit.name)
                {
                    case "Right": spawnPosition.y = spawnPosition.y - addVal; break;
                    case "Top": spawnPosition.x = spawnPosition.x + addVal; break;
                    case "Left": spawnPosition.y = spawnPosition.y + addVal; break;
                }
            break;

        }

        
        //Check whether the spawn point is inside something.
        Collider2D colCheck = Physics2D.OverlapPoint(spawnPosition, jumpLayer);
        // Teleports only when no jumpLayer collider covers the point, or when the one found is
        // tagged Loopable; otherwise the object stays where it is.
        if (!colCheck || colCheck.gameObject.CompareTag("Loopable"))
        {
            Debug.Log("Teleporting! " + Player.name);
            Player.GetComponent<Collider2D>().enabled = false;
            Player.transform.position = spawnPosition;
            isTeleporting = true;
            Player.GetComponent<Collider2D>().enabled = true;
            // Speed is carried over and turned to point out of the exit.
            ApplyVelocity(collidedObject, exit, Player);
        }
    }

    //We need the direction of start and the direction of exit.
    //If start point is bottom, get the y velocity of player rigidbody.
    //If exit point is top, get rigidbody velocity of x and apply (-) that to y. if right/left, do the same but x to x.
    private void ApplyVelocity(GameObject start, GameObject exit, GameObject player)
    {
        // Takes the speed along the entry axis (y for Top/Down, x for Left/Right) and scales
        // CheckExit's direction by it, dropping the cross-axis component. E.g. velocity (3,-5)
        // into Down, exiting Top: down × (5,5) = (0,-5). An unknown start name leaves the velocity
        // unchanged.
        Rigidbody2D playerRigidbody = player.GetComponent<Rigidbody2D>();
        Debug.Log(playerRigidbody.velocity);
        Debug.Log(exit.name);
        //Can't let us have negative velocity. Just apply a negative to the velocity. This is easier.


        Vector2 currentVelocity = playerRigidbody.velocity;

        if (currentVelocity.x < 0)
        {
            currentVelocity = new Vector2(-currentVelocity.x, currentVelocity.y);
        }

        if (currentVelocity.y < 0)
        {
            currentVelocity = new Vector2(currentVelocity.x, -currentVelocity.y);
        }
        if (start.name == "Down")
        {
            playerRigidbody.velocity = CheckExit(exit) * new Vector2(Mathf.Abs(currentVelocity.y), Mathf.Abs(currentVelocity.y));
        }
        else if (start.name == "Top")
        {
            playerRigidbody.velocity = CheckExit(exit) * new Vector2(Mathf.Abs(currentVelocity.y), Mathf.Abs(currentVelocity.y));
        }
        else if (start.name == "Left")
        {

            playerRigidbody.velocity = CheckExit(exit) * new Vector2(Mathf.Abs(currentVelocity.x), Mathf.Abs(currentVelocity.x));
        }
        else if (start.name == "Right")
        {
            playerRigidbody.velocity = CheckExit(exit) * new Vector2(Mathf.Abs(currentVelocity.x), Mathf.Abs(currentVelocity.x));
        }

        Debug.Log(playerRigidbody.velocity);

    }

    /// <summary>
    /// Returns the unit vector pointing inward from the named edge. Any other name gives zero,
    /// which stops the object.
    /// </summary>
    private Vector2 CheckExit(GameObject exit)
    {
        if (exit.name == "Down")
        {
            return Vector2.up;
        }
        else if (exit.name == "Top")
        {
            return Vector2.down;
        }
        else if (exit.name == "Left")
        {
            return Vector2.right;
        }
        else if (exit.name == "Right")
        {
            return Vector2.left;
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Centred on the exit loop's sprite along its length, just inside its inner face, offset by
    /// half the player's half-extent. E.g. a Left loop with max.x = -8 and player half-width 0.5
    /// gives x = -7.75; a Right loop with min.x = 8 gives 7.75. An unknown name returns the loop's
    /// position.
    /// </summary>
    private Vector2 GetSpawnPos(GameObject loop, GameObject player)
    {
        switch (loop.name)
        {
            case "Left": return new Vector2(loop.GetComponent<SpriteRenderer>().bounds.max.x + (player.GetComponent<SpriteRenderer>().bounds.center.x - player.GetComponent<SpriteRenderer>().bounds.min.x)/2, loop.GetComponent<SpriteRenderer>().bounds.center.y);
            case "Right": return new Vector2(loop.GetComponent<SpriteRenderer>().bounds.min.x + (player.GetComponent<SpriteRenderer>().bounds.center.x - player.GetComponent<SpriteRenderer>().bounds.max.x)/2, loop.GetComponent<SpriteRenderer>().bounds.center.y);
            case "Top": return new Vector2(loop.GetComponent<SpriteRenderer>().bounds.center.x, loop.GetComponent<SpriteRenderer>().bounds.min.y + (player.GetComponent<SpriteRenderer>().bounds.center.y - player.GetComponent<SpriteRenderer>().bounds.max.y)/2);
            case "Down": return new Vector2(loop.GetComponent<SpriteRenderer>().bounds.center.x, loop.GetComponent<SpriteRenderer>().bounds.max.y + (player.GetComponent<SpriteRenderer>().bounds.center.y - player.GetComponent<SpriteRenderer>().bounds.min.y)/2);
            
        }
        return loop.transform.position;
    }
    IEnumerator TimeBool()
    {
        yield return new WaitForSeconds(0.5f);
        // Clears the teleport flag half a second after it starts.
        isTeleporting = false;
    }

    /// <summary>
    /// The second loop runs over whatever Loops holds 0.1 s later.
    /// </summary>
    private IEnumerator ToggleColliders()
    {
        foreach (GameObject g in Loops)
        {
            g.GetComponent<Collider2D>().enabled = false;
        }
        yield return new WaitForSeconds(0.1f);
        foreach (GameObject g in Loops)
        {
            g.GetComponent<Collider2D>().enabled = true;
        }
    }


}

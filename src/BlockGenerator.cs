/*
 * Places obstacles and coin groups on one road segment, drawing them from pools of prebuilt
 * objects. Each call to Generate first hides every active block and coin group, resets it and
 * moves it back to its inactive list. It then fills three slots, each with either a coin group or
 * one of five block layouts. Objects are never created or destroyed. The get methods move the
 * first inactive item, or a random one for coins, into the active list. The layout methods then
 * set only its x position and keep its y and z.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockGenerator : MonoBehaviour
{
    /// <summary>
    /// Number of slots filled per call; slot i uses point1, point2 or point3 as its x offset from
    /// this object, and a slot above 3 would get no offset at all.
    /// </summary>
    private int target = 3;
    private float point1 = -25f;
    private float point2 = -9f;
    private float point3 = 8f;

    /// <summary>
    /// Exclusive upper bound for the random BlockType, so the values 0 to 4 cover all five layouts.
    /// </summary>
    private int maxType = 5;

    //Block
    public List<Transform> activeBlockDown;

    /// <summary>
    /// Each inactive list must hold enough objects for the worst case, since the get methods index
    /// [0] and throw on an empty list; e.g. three ThreeDown slots need nine down blocks.
    /// </summary>
    public List<Transform> inactiveBlockDown;

    public List<Transform> activeBlockUp;

    public List<Transform> inactiveBlockUp;

    public List<Transform> activeBlockDrop;

    public List<Transform> inactiveBlockDrop;

    //Coin
    public List<Transform> activeCoin;

    public List<Transform> inactiveCoin;

    /// <summary>
    /// Order matters: Generate casts a random int straight to this enum, so 0 is ThreeDown and 4 is
    /// OneDrop.
    /// </summary>
    private enum BlockType
    { 
        ThreeDown,TwoDown,OneDown,OneUp,OneDrop 
    }

    public void Generate()
    {
        // Recycling runs before any new placement, so objects used in the last layout can be drawn
        // again for this one.
        foreach (Transform tran in this.activeBlockDown)
        {
            tran.gameObject.SetActive(false);
            this.inactiveBlockDown.Add(tran);
        }
        this.activeBlockDown.Clear();

        foreach (Transform tran in this.activeBlockUp)
        {
            tran.gameObject.SetActive(false);
            this.inactiveBlockUp.Add(tran);
        }
        this.activeBlockUp.Clear();

        foreach (Transform tran in this.activeBlockDrop)
        {
            tran.gameObject.SetActive(false);
            this.inactiveBlockDrop.Add(tran);
            // A fallen block goes back up, with its drop sound armed, before reuse.
            tran.GetComponent<Drop>().ResetDrop();
        }
        this.activeBlockDrop.Clear();


        foreach (Transform tran in this.activeCoin)
        {
            tran.gameObject.SetActive(false);
            this.inactiveCoin.Add(tran);

            // A coin group's children are single coins; they are shown again and moved back
            // because Runner hides each collected coin and MagneticController moves coins toward
            // the runner.
            foreach (Transform subTran in tran.transform)
            {
                subTran.gameObject.SetActive(true);
                subTran.GetComponent<MagneticController>().ResetPosition();
            }

        }
        this.activeCoin.Clear();


        for (int i = 1; i <= this.target; i++)
        {
            // Random.Range with ints excludes the upper bound, so t is 0 to 3 and a slot gets
            // coins one time in four, or every time during bonus time.
            int t = Random.Range(0, 4);
            if (t == 1 || PlayConfig.instance.BonusTime)
            {
                GenerateCoin(i);
            }
            else
            {
                BlockType b = (BlockType)Random.Range(0, maxType);
                switch (b)
                {
                    case BlockType.ThreeDown:
                        GenerateThreeBlockDown(i);
                        break;
                    case BlockType.TwoDown:
                        GenerateTwoBlockDown(i);
                        break;
                    case BlockType.OneDown:
                        GenerateOneBlock(i,1);
                        break;
                    case BlockType.OneUp:
                        GenerateOneBlock(i, 2);
                        break;
                    case BlockType.OneDrop:
                        GenerateOneBlock(i, 3);
                        break;
                    default: break;
                }
            }
        }
    }

    /// <summary>
    /// Lays three down blocks 1.5 apart from the slot start; e.g. slot 2 with this object at x 100
    /// puts them at 91, 92.5 and 94.
    /// </summary>
    private void GenerateThreeBlockDown(int target)
    {
        float xPos = gameObject.transform.position.x;
        switch (target)
        {
            case 1: xPos += point1; break;
            case 2: xPos += point2; break;
            case 3: xPos += point3; break;
            default: break;
        }

        Transform block1 = this.getBlockDown();
        block1.position = new Vector3(xPos, block1.position.y, block1.position.z);

        float xPos2 = xPos + 1.5f;
        Transform block2 = this.getBlockDown();
        block2.position = new Vector3(xPos2, block2.position.y, block2.position.z);

        float xPos3 = xPos2 + 1.5f;
        Transform block3 = this.getBlockDown();
        block3.position = new Vector3(xPos3, block3.position.y, block3.position.z);
    }

    /// <summary>
    /// Same slot start as the three-block layout, but with two blocks 2 apart.
    /// </summary>
    private void GenerateTwoBlockDown(int target)
    {
        float xPos = gameObject.transform.position.x;
        switch (target)
        {
            case 1: xPos += point1; break;
            case 2: xPos += point2; break;
            case 3: xPos += point3; break;
            default: break;
        }

        Transform block1 = this.getBlockDown();
        block1.position = new Vector3(xPos, block1.position.y, block1.position.z);

        float xPos2 = xPos + 2f;
        Transform block2 = this.getBlockDown();
        block2.position = new Vector3(xPos2, block2.position.y, block2.position.z);
    }

    /// <summary>
    /// type 1 takes a down block, 2 an up block and any other value a drop block; the x is shifted
    /// by a random 0 to 3 inside the slot.
    /// </summary>
    private void GenerateOneBlock(int target, int type)
    {
        float xPos = gameObject.transform.position.x;
        switch (target)
        {
            case 1: xPos += point1; break;
            case 2: xPos += point2; break;
            case 3: xPos += point3; break;
            default: break;
        }

        xPos = xPos + Random.Range(0f, 3f);

        Transform block;
        if (type == 1)
        {
            block = this.getBlockDown();
        }
        else if (type == 2)
        {
            block = this.getBlockUp();
        }
        else
        {
            block = this.getBlockDrop();
        }
        block.position = new Vector3(xPos, block.position.y, block.position.z);
    }

    /// <summary>
    /// Shows the first inactive down block and moves it to the active list; the caller must then
    /// set its position.
    /// </summary>
    private Transform getBlockDown()
    {
        Transform t = this.inactiveBlockDown[0];
        t.gameObject.SetActive(true);
        this.inactiveBlockDown.Remove(t);
        this.activeBlockDown.Add(t);

        return t;
    }

    private Transform getBlockUp()
    {
        Transform t = this.inactiveBlockUp[0];
        t.gameObject.SetActive(true);
        this.inactiveBlockUp.Remove(t);
        this.activeBlockUp.Add(t);

        return t;
    }

    private Transform getBlockDrop()
    {
        Transform t = this.inactiveBlockDrop[0];
        t.gameObject.SetActive(true);
        this.inactiveBlockDrop.Remove(t);
        this.activeBlockDrop.Add(t);

        return t;
    }

    private void GenerateCoin(int target)
    {
        float xPos = gameObject.transform.position.x;
        switch (target)
        {
            case 1: xPos += point1; break;
            case 2: xPos += point2; break;
            case 3: xPos += point3; break;
            default: break;
        }

        Transform coin = this.GetCoin();
        coin.position = new Vector3(xPos, coin.position.y, coin.position.z);
    }

    private Transform GetCoin()
    {
        // Coin groups are picked at random rather than from the front, so the coin pattern varies
        // from slot to slot.
        Transform t = this.inactiveCoin[Random.Range(0, this.inactiveCoin.Count)];
        t.gameObject.SetActive(true);
        this.inactiveCoin.Remove(t);
        this.activeCoin.Add(t);

        return t;
    }
}

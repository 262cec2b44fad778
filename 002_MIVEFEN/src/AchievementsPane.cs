/*
 * Lists the achievement boxes and orders them vertically: claimable first, then in progress, then
 * claimed. Once Global.loaderDone is set, it gives each box its id, max value and reward from
 * AchievementsData. SortBoxes also sets AchievementsManager.newAchiev whenever any reward is
 * waiting to be claimed. Open and Close show or hide the pane and the upper belt. A box that gains
 * focus moves the swipe start to that box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementsPane : MonoBehaviour
{
    public GameObject pane;

    public AchievementBox[] achievementBox;
    /// <summary>
    /// Vertical gap in local units between consecutive boxes.
    /// </summary>
    float boxDiff = 150;
    int achievToClaim;
    /// <summary>
    /// Work queues shared across sorts; each loop in SortBoxes drains its queue, so they are empty
    /// between calls.
    /// </summary>
    Queue<AchievementBox> achievNormal = new Queue<AchievementBox>();
    Queue<AchievementBox> achievUnlocked = new Queue<AchievementBox>();
    Queue<AchievementBox> achievClaimed = new Queue<AchievementBox>();

    
    public SwipeVertical swipe;
    
    public static AchievementsPane instance;

    void Start()
    {
        instance = this;
        pane.SetActive(false);

        // LateStart needs the loader's data, so it waits for Global.loaderDone and then a further
        // 0.1 s.
        StartCoroutine("WaitForLoader");
    }
    void OnDestroy()
    {
        instance = null;
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }

    IEnumerator WaitForLoader()
    {
        while (!Global.loaderDone)
        {
            yield return null;
        }
        Invoke("LateStart", 0.1f);
    }

    void LateStart()
    {
        for (int i = 0; i < achievementBox.Length; i++)
        {
            // A box's array index becomes its id into the manager's arrays, so the order in the
            // inspector must match the data order.
            achievementBox[i].id = i;
            achievementBox[i].maxValue = AchievementsData.instance.maxValue[i];
            achievementBox[i].reward = AchievementsData.instance.prize[i];
            achievementBox[i].RefreshAchiev();
        }
    }


    public void Open()
    {
        SortBoxes();
        pane.SetActive(true);
        MenuController2.instance.ShowUpperBelt(false);
    }

    public void Close()
    {
        if(GaragePane.instance != null)
        {
            GaragePane.instance.CanAffordNextCar();
        }
        pane.SetActive(false);
        MenuController2.instance.HideUpperBelt();
    }

    public void SortBoxes()
    {
        achievToClaim = 0;

        // A box with a status other than 0, 1 or 2 is not queued and keeps its position.
        for (int i = 0; i < achievementBox.Length; i++)
        {
            if (achievementBox[i].status == 0)
            {
                achievNormal.Enqueue(achievementBox[i]);
            }
            else if (achievementBox[i].status == 1)
            {
                achievUnlocked.Enqueue(achievementBox[i]);
                achievToClaim++;
            }
            else if (achievementBox[i].status == 2)
            {
                achievClaimed.Enqueue(achievementBox[i]);
            }
        }
        // The top slot is at y 568 and each following box is 150 lower. Example: with three
        // claimable boxes, the first in-progress box lands at 118.
        float posY = 568;
        AchievementBox box;
        while (achievUnlocked.Count > 0)
        {
            box = achievUnlocked.Peek();
            box.transform.localPosition = new Vector3(box.transform.localPosition.x, posY, box.transform.localPosition.z);
            achievUnlocked.Dequeue();
            posY -= boxDiff;
        }
        while (achievNormal.Count > 0)
        {
            box = achievNormal.Peek();
            box.transform.localPosition = new Vector3(box.transform.localPosition.x, posY, box.transform.localPosition.z);
            achievNormal.Dequeue();
            posY -= boxDiff;
        }
        while (achievClaimed.Count > 0)
        {
            box = achievClaimed.Peek();
            box.transform.localPosition = new Vector3(box.transform.localPosition.x, posY, box.transform.localPosition.z);
            achievClaimed.Dequeue();
            posY -= boxDiff;
        }

        if (achievToClaim > 0)
        {
            AchievementsManager.instance.newAchiev = true;
        }
        else
        {
            AchievementsManager.instance.newAchiev = false;
        }
    }

    public void AchievBoxSelected(AchievementBox box)
    {
        // Passes minus the box's y. Example: a box at y 118 sets the start position to -118.
        swipe.SetStartPos(-box.transform.localPosition.y);
    }
}

/*
 * Runs a vending-machine minigame. Start picks a random push target from 4 to 9 and reads the
 * wanted snack type from the ink variable "buyTreat". Each PushMachine call plays the push
 * animation and adds one to the count, and reaching the target calls DropObject. A snack the
 * player has already chosen is the one awarded; otherwise DropObject picks a random one from
 * snacks. The snack type's name is then written to the ink variable "gotTreat" and the minigame
 * exits as won.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VendingMachine : MonoBehaviour
{
    public enum SnackType { soda, candy, lunch }

    /// <summary>
    /// Set once in Start and compared with snack types only to choose log messages, so it does not
    /// affect winning.
    /// </summary>
    SnackType goalSnackType;

    public int pushGoalCount;
    public int pushCount;

    Snack chosenSnack;

    public List<Snack> snacks;

    public GameObject vendingMachine;
    // Start is called before the first frame update
    void Start()
    {
        //set the goal count and goal type
        pushGoalCount = Random.Range(4, 10);
        // The as-cast gives null if the stored value is not a string, and null matches no case
        // below.
        string typeFromInk = Mgr_InkVariables.Instance.InkVariableDictionary.StringObjectDictionary["buyTreat"] as string;
        // Any value other than these three leaves goalSnackType at its default, soda, the first
        // enum member.
        switch (typeFromInk)
        {
            case "soda":
                goalSnackType = SnackType.soda;
                break;
            case "candy":
                goalSnackType = SnackType.candy;
                break;
            case "lunch":
                goalSnackType = SnackType.lunch;
                break;
        }
        Debug.Log("goalsnacktype set as " + goalSnackType.ToString());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PushMachine()
    {
        vendingMachine.GetComponent<Animator>().SetTrigger("Push");
        pushCount++;
        // Uses integer division: a target of 7 gives the hint on push 3, and a target of 8 on push
        // 4. The hint appears only if no snack has been chosen yet.
        if (pushCount == pushGoalCount / 2)
        {
            if (chosenSnack == null)
            {
                Debug.Log("Fang: sometimes if i beat it up enough it will drop something!");
            }
        }
        // The test is equality, so pushes past the target do not drop again.
        if (pushCount == pushGoalCount) { DropObject(); }
    }

    /// <summary>
    /// Sets the snack that DropObject will award; a later call replaces it.
    /// </summary>
    public void ChooseSnack(Snack chosen)
    {
        chosenSnack = chosen;
        if (chosenSnack.snackType != goalSnackType)
        {
            Debug.Log("Fang: eh, its not " + goalSnackType.ToString() + " but oh well");
        }

        //start coroutine
        StartCoroutine(WaitForChoice());
    }
    /// <summary>
    /// Only logs a message three seconds after the choice and changes no state.
    /// </summary>
    IEnumerator WaitForChoice()
    {
        yield return new WaitForSeconds(3.0f);
        Debug.Log("Fang: HEY! DON'T GET STUCK!! >:( ");
    }

    /// <summary>
    /// With no chosen snack, it picks a random entry. The exclusive upper bound of integer
    /// Random.Range keeps the index inside snacks, but an empty list throws.
    /// </summary>
    public void DropObject()
    {
        //if the player hasn't thrown anything yet
        if (chosenSnack == null)
        {
            //choose a random snack
            chosenSnack = snacks[Random.Range(0, snacks.Count)];

            Debug.Log("Ah! Guess Trish is getting " + chosenSnack.name);
            //let the player know it wasn't the goal type
            if (chosenSnack.snackType != goalSnackType)
            {
                Debug.Log("Fang: eh, its not " + goalSnackType.ToString() + " but oh well");
            }
            else
            {
                Debug.Log("Atleast it's " + goalSnackType.ToString() + "!");
            }
        }
        //if the player has thrown something...
        else
        {
            Debug.Log("Finally! Trish better appreciate what I had to go through to get her this " + chosenSnack.name);
        }

        //notify player of win
        Mgr_InkVariables.Instance.ChangeGlobalVar("gotTreat", chosenSnack.snackType.ToString(), true);
        Debug.Log("game is won");
        // Runs after "gotTreat" has been set, so the ink variable already holds the snack type
        // when the minigame ends.
        Mgr_PlayState.Instance.ExitMinigame(true);

    }
}

/*
 * Button handlers that ask the play-state manager to jump to the next or the previous choice.
 */
using UnityEngine;

public class Helper_TimeTravel : MonoBehaviour
{
    public void JumpToNextChoice()
    {
        Mgr_PlayState.Instance.CallNextChoice();
    }
    public void JumpToLastChoice()
    {
        Mgr_PlayState.Instance.CallLastChoice();
    }
}

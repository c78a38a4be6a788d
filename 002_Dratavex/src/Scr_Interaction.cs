/*
 * Shows one interaction button for each choice text and forwards the picked index to the linked
 * ChoicesMaster. SetUp hides every button, then enables and labels the first choices.Count of
 * them. SelectInteractionChoice passes the index on and then hides the buttons and the whole
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class Scr_Interaction : MonoBehaviour 
{
  // Objects the player can interact with
  public List<Scr_InteractionObj> objects = new List<Scr_InteractionObj>();
  private ChoicesMaster choiceLink;
  public ChoicesMaster ChoiceLink { set { choiceLink = value; } }

  public void SetUp(List<string> choices)
  {
    TurnAllOff();
		// Button i shows choice i, so objects must hold at least as many entries as there are
		// choices.
		for (int i = 0; i < choices.Count; i++)
    {
      objects[i].gameObject.SetActive(true);
      objects[i].toolTip = choices[i];
      objects[i].GetComponentInChildren<TextMeshProUGUI>().text = choices[i];
		}
	}

  public void Activate()
  {
    gameObject.SetActive(true);
  }

  public void SelectInteractionChoice(int i)
  {
    // ChoiceLink must be set first; the button index is passed as the choice number.
    choiceLink.PassChoice(i);
    TurnAllOff();
    gameObject.SetActive(false);
  }

  void TurnAllOff()
  {
    foreach (Scr_InteractionObj obj in objects)
    {
      obj.gameObject.SetActive(false);
    }
  }

}

using UnityEngine;

public class Scr_FakeInput : MonoBehaviour
{
  ChoicesMaster choiceTarget;

  // Use this for initialization
  void Start ()
	{
    choiceTarget = InkMaster.ActiveInstance.ChoiceTarget;
	}
	
	// Update is called once per frame
	void Update ()
	{
    // ChoiceTarget may not exist yet when Start runs, so it is looked up again every frame until
    // found.
    if(choiceTarget == null)
    {
      choiceTarget = InkMaster.ActiveInstance.ChoiceTarget;
    }
    // if in a dialogue with choices
    if(Mgr_PlayState.Instance.WaitingForChoice )
    {
      int leftMost = -1;
      int rightMost = -1;
      int upMost = -1;

      // With two or more choices, A drives choice 0 and D drives choice 1.
      if(choiceTarget.choices.Length > 1)
      {
        leftMost = 0;
        rightMost = 1;
      }

      // An odd count puts the extra choice last, which S drives; with three choices S maps to
      // index 2.
      if (choiceTarget.choices.Length % 2 == 1)
      {
        upMost = choiceTarget.choices.Length -1 ;
      }

      if (leftMost >= 0 && Input.GetKeyDown(KeyCode.A))
      {
        // When a key has no mapped choice its index stays -1, and the key is then ignored;
        // a single choice leaves A and D unmapped, an even count leaves S unmapped.
        choiceTarget.choices[leftMost].GetComponent<Scr_ChoiceBox>().IsDown(true, -1);
      }
      else if (leftMost >= 0 && Input.GetKeyUp(KeyCode.A))
      {
        choiceTarget.choices[leftMost].GetComponent<Scr_ChoiceBox>().IsDown(false, -1);
      }

      if (rightMost >= 0 && Input.GetKeyDown(KeyCode.D))
      {
        choiceTarget.choices[rightMost].GetComponent<Scr_ChoiceBox>().IsDown(true, -1);
      }
      else if (rightMost >= 0 && Input.GetKeyUp(KeyCode.D))
      {
        choiceTarget.choices[rightMost].GetComponent<Scr_ChoiceBox>().IsDown(false, -1);
      }

      if (upMost >= 0 && Input.GetKeyDown(KeyCode.S))
      {
        choiceTarget.choices[upMost].GetComponent<Scr_ChoiceBox>().IsDown(true, -1);
      }
      else if (upMost >= 0 && Input.GetKeyUp(KeyCode.S))
      {
        choiceTarget.choices[upMost].GetComponent<Scr_ChoiceBox>().IsDown(false, -1);
      }

    }
  }
}

/*
 * A scene-wide registry that finds an interaction panel by its GameObject name. Instance searches
 * the scene if Awake has not yet stored it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scr_InteractionList : MonoBehaviour
{
  private static Scr_InteractionList instance;
  public static Scr_InteractionList Instance
  {
    get
    {
      if (instance == null)
      {
        instance = FindObjectOfType<Scr_InteractionList>();
      }
      return instance;
    }
    set
    {
      instance = value;
    }
  }

  public List<Scr_Interaction> interactions = new List<Scr_Interaction>();


  private void Awake()
  {
    Instance = this;
  }

  public Scr_Interaction GetInteraction(string interactionName)
  {
    // Trims the name first so stray whitespace still matches. Null or destroyed entries are
    // skipped, the first exact name match is returned, and a miss logs and returns null.
    interactionName = interactionName.Trim();
    foreach (Scr_Interaction interaction in interactions)
    {
      if (interaction != null && interaction.gameObject.name == interactionName)
      {
        return interaction;
      }
    }
    Debug.Log("no interaction of name " + interactionName + " found");

    return null;
  }


}

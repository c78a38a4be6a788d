/*
 * Serializable pairing of the text for a prompt option with an onClick Action.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfirmationPromptOption
{
    public String text;
    public Action onClick;
}

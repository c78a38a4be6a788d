/*
 * Unity PropertyAttribute that stores the single text string passed to its constructor.
 */
using UnityEngine;

public class DividerAttribute : PropertyAttribute
{
    public string text;

    public DividerAttribute(string text)
    {
        this.text = text;
    }
}

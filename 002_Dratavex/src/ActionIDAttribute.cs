/*
 * Unity PropertyAttribute that stores a category string for the field it marks.
 */
using UnityEngine;

public class ActionIDAttribute : PropertyAttribute
{
    public string category;
}

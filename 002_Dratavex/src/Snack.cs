/*
 * Tags an object with a vending-machine snack type and a display name.
 */
using UnityEngine;

public class Snack : MonoBehaviour
{
    public VendingMachine.SnackType snackType;
    public string snackName;
}

/*
 * Inspector-only data component holding a points name and a cappedAt3 flag for an icon.
 */
using UnityEngine;

public class AffinityIconInfo : MonoBehaviour
{
    public string pointsName;
    public bool cappedAt3;
}

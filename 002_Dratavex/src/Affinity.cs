/*
 * Places character affinity icons on concentric rings by tier and spins them. OnEnable sorts every
 * icon into one of five tier lists using its ink points variable. Update then spaces each list
 * evenly around its ring while turning the ring over time, and FixedUpdate eases the highlighted
 * character's icon larger. GetNotifStatus separately reports whether any flashback label is still
 * unseen.
 */
using System.Collections.Generic;
using UnityEngine;


public class Affinity : NotifStatusReporter
{
    public static string currentlyHighlightedCharacter;
    public static readonly List<string> affinityCharacters = new List<string>(){ "naomi", "naser", "reed", "rosa", "sage", "stella", "trish" };
    public static int MinAffinity { get; private set; } = 1;
    public FlashbacksCollectionList flashbacksList;
    public AffinityIconInfo[] icons;
    /// <summary>
    /// Indexed by tier. Tier 0 has radius zero and is hidden, and higher tiers sit closer to the
    /// centre, with tier 4 at 225.
    /// </summary>
    float[] RingRadii = new float[5] { 0, 665, 500, 345, 225 };
    List<AffinityIconInfo>[] curTierPeers = new List<AffinityIconInfo>[5] {
        new List<AffinityIconInfo>(),
        new List<AffinityIconInfo>(),
        new List<AffinityIconInfo>(),
        new List<AffinityIconInfo>(),
        new List<AffinityIconInfo>()
    };

    private float randTimeOff;
    int tier1Threshold = 1;
    int tier2Threshold = 6;
    int tier3Threshold = 11;
    int tier4Threshold = 16;

    public override bool GetNotifStatus()
    {
        // When this object is inactive, the flashback list's OnEnable is called directly before
        // its labels are read.
        if (!gameObject.activeInHierarchy)
        {
            flashbacksList.OnEnable();
        }
        foreach (var item in flashbacksList.flashbackLabels)
        {
            if (item.Unseen)
            {
                return true;
            }
        }
        return false;
    }

    public void OnEnable()
    {
        GetCharacterTiers();
        // Random phase in seconds, so the rings start at a different angle each time they are
        // enabled.
        randTimeOff = Random.Range(0f, 1000f);
    }

    int StartingFloor = 0;
    public void GetCharacterTiers()
    {
        foreach (List<AffinityIconInfo> curList in curTierPeers)
        {
            curList.Clear();
        }

        foreach (AffinityIconInfo curIcon in icons)
        {
            curTierPeers[GetTier(curIcon)].Add(curIcon);
        }
    }

    private void Update()
    {
        for (int outer = 0; outer < curTierPeers.Length; outer++)
        {
            for (int inner = 0; inner < curTierPeers[outer].Count; inner++)
            {
                AffinityIconInfo curVal = curTierPeers[outer][inner];
                int thatCount = curTierPeers[outer].Count;

                curVal.gameObject.SetActive(outer > 0);
                
                // Spaces icons evenly around their ring: with three peers they sit at 0, 1/3 and
                // 2/3 of a turn.
                float norm = (float)inner / thatCount;
                
                // The negative offset turns each ring clockwise at (2 + tier)/360 turns per
                // second, so tier 1 takes 120 s per turn and tier 4 takes 60 s.
                norm += (2 + outer * 1) / -360f * (Time.time + randTimeOff);
                norm *= 2 * Mathf.PI;
                curVal.transform.localPosition = new Vector3(Mathf.Cos(norm), Mathf.Sin(norm), 0) * RingRadii[outer];
            }
        }
    }


    private void FixedUpdate()
    {
        foreach (AffinityIconInfo curIcon in icons)
        {
            // Lerping 20% per fixed step eases the scale toward 1.2 for the highlighted character
            // and 0.8 for the rest.
            float wantedScale = (curIcon.pointsName == currentlyHighlightedCharacter) ? 1.2f : 0.8f;
            curIcon.transform.localScale = Vector3.Lerp(curIcon.transform.localScale, Vector3.one * wantedScale, 0.2f);
        }
    }

    public int GetTier(AffinityIconInfo curIcon)
    {
        object gotVar = Mgr_InkVariables.GetVariableValue(curIcon.pointsName + "Points");

        int score = StartingFloor;

        if (gotVar != null)
        {
            score = (int)gotVar;
        }

        // Icons capped at 3 are pulled down to 15 points, so 18 points gives tier 3 instead of 4.
        if (score >= tier4Threshold && curIcon.cappedAt3)
        {
            score = tier4Threshold - 1;
        }

        // The bands are: 16 and up is tier 4, 11-15 is tier 3, 6-10 is tier 2, 1-5 is tier 1, and
        // 0 or less (including a missing variable) is tier 0.
        if (score >= tier4Threshold)
        {
            return 4;
        } else if (score >= tier3Threshold)
        {
            return 3;
        } else if (score >= tier2Threshold)
        {
            return 2;
        } else if (score >= tier1Threshold)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}

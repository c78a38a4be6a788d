/*
 * Builds and animates an end-of-episode affinity summary. SetUpNodes runs first. For each node,
 * named after a character, it records that character's points for the current episode through
 * Mgr_Progression and spawns one plus or minus stone per point of the returned change.
 * RevealAffinityPoints then fades the nodes in, in random order, starting each fade as its own
 * coroutine so the fades overlap.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AffinityReport : MonoBehaviour
{
    public float RevealSpacingTime;
    public float RevealDuration;
    public AnimationCurve RevealCurve;
    public List<Transform> Nodes;

    public Color NoChangeColor;

    public void SetUpNodes()
    {
        Object plusAff = Resources.Load<Object>("PlusAffinity");
        Object minusAff = Resources.Load<Object>("MinusAffinity");
        foreach (Transform node in Nodes)
        {
            string charName = node.name;
            string varName = charName.ToLower() + "Points";
            int affinityChange = 0;
            if (Mgr_InkVariables.Instance.InkVariableDictionary.StringObjectDictionary.ContainsKey(varName))
            {
                int value = (int)Mgr_InkVariables.Instance.InkVariableDictionary.StringObjectDictionary[varName];
                // The returned change, not the raw points, decides the stones and the colour
                // below.
                affinityChange = Mgr_Progression.SetAffinityFor(charName, Mgr_Progression.CurrentEpNumber, value);
            }
            else
            {
                // With no ink variable, an integer from -2 to 4 is used instead.
                int value = Random.Range(-2, 5);
                affinityChange = Mgr_Progression.SetAffinityFor(charName, Mgr_Progression.CurrentEpNumber, value);
            }
            if (affinityChange == 0)
            {
                node.GetComponent<TextMeshProUGUI>().color = NoChangeColor;
            }
            // Steps i one unit toward zero on each pass. A change of -3 runs with -3, -2 and -1
            // and spawns three minus stones, while a change of zero spawns none.
            for (int  i = affinityChange; i != 0; i -= i/Mathf.Abs(i))
            {
                GameObject stone = Instantiate(i < 0 ? minusAff : plusAff, Vector3.zero, Quaternion.Euler(1,1,1), node) as GameObject;
                stone.transform.localPosition = Vector3.zero;
            }
            
        }
    }


    public IEnumerator RevealAffinityPoints()
    {
        // Nodes are removed as they are picked, so this empties the list and a second call reveals
        // nothing.
        while (Nodes.Count > 0)
        {
            int next = Random.Range(0, Nodes.Count);
            Transform selected = Nodes[next];
            Nodes.RemoveAt(next);
            StartCoroutine(FadeIn(selected));

            // Waits between starting fades; the fades themselves are not waited on.
            yield return new Dratavex.PausableWaitForSeconds(RevealSpacingTime);
        }
        
    }

    IEnumerator FadeIn(Transform node)
    {
        TMPro.TextMeshProUGUI[] childText = node.GetComponents<TMPro.TextMeshProUGUI>();
        Image[] childImages = node.GetComponentsInChildren<Image>();

        float time = 0;
        // Turns elapsed time into curve input from 0 to 1. For example, with a 0.5 s duration,
        // 0.25 s evaluates the curve at 0.5.
        float evalFactor = 1 / RevealDuration;
        while (time <= RevealDuration)
        {
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }
            float CurveAlphaEval = 0;
            CurveAlphaEval = RevealCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;
            foreach (Image image in childImages)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, CurveAlphaEval);
            }
            foreach (TextMeshProUGUI text in childText)
            {
                text.color = new Color(text.color.r, text.color.g, text.color.b, CurveAlphaEval);
            }
            yield return new WaitForEndOfFrame();
        }

        // Forces full opacity at the end, since the last curve sample can fall short of the full
        // duration.
        foreach (Image image in childImages)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
        }
        foreach (TextMeshProUGUI text in childText)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        }
    }
}

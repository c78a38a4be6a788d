using UnityEngine;

public class Helper_PlayAnim : MonoBehaviour
{
    private bool animCalled;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnEnable()
    {
        // ugly bug that caused things to play twice :/ there's probably a better solution
        if (gameObject.activeInHierarchy && !animCalled) {
            animCalled = true;
            Scr_EvaluateAnimationCurve.CheckForAnimsToCall(AnimationInfos.WhenToShow.always, this.transform);
        }
    }

    void OnDisable() {
        animCalled = false;
    }


}

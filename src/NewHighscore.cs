/*
 * Replays a child after-effect animation from its first frame whenever this object is enabled,
 * then rewinds it and deactivates the object when it finishes.
 */
using UnityEngine;

public class NewHighscore : MonoBehaviour {
    private AfterEffectAnimation AEAnim;

    private void OnEnable() {
        if (AEAnim == null) {
            SetupAEAnim();
        }

        AEAnim.GoToAndStop(0);
        AEAnim.Play();
    }

    private void SetupAEAnim() {
        AEAnim = transform.GetComponentsInChildren<AfterEffectAnimation>()[0];
        AEAnim.OnAnimationComplete += OnAnimationComplete;
    }
    
    private void OnAnimationComplete() {
        AEAnim.GoToAndStop(0);
        gameObject.SetActive(false);
    }
}

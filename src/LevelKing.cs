/*
 * Restarts a child after-effect animation from frame 0 on every enable and hides the object once
 * it completes; SetLevelNr shows a number in the text mesh.
 */
using UnityEngine;

public class LevelKing : MonoBehaviour {
    private AfterEffectAnimation AEAnim;
    public tk2dTextMesh LevelNr;
	
    private void OnEnable() {
        // Setup runs only on the first enable, so the completion handler is subscribed just once.
        if (AEAnim == null) {
            SetupAEAnim();
        }

        AEAnim.GoToAndStop(0);
        AEAnim.Play();
    }

    public void SetLevelNr(int value) {
        LevelNr.text = value.ToString();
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

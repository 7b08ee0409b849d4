using UnityEngine;

/// <summary>
/// Loads the next level when the animator leaves this state. This needs a Menu on the main camera.
/// </summary>
public class GameEnd : StateMachineBehaviour {
	public GameEnd()
	{}
	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Camera.main.gameObject.GetComponent<Menu>().LoadNewLevel();
    }
}

/*
 * States chain: Begin does nothing here, and End begins nextState when one is set.
 */
using UnityEngine;

public class GameState : MonoBehaviour {

	public GameState nextState;

	public virtual void Begin() {}
	public virtual void End() {
		if (nextState) nextState.Begin();
	}
}

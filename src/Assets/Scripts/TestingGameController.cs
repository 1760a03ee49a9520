/*
 * Subclasses GameController and passes Awake and Start straight to the base.
 */
using UnityEngine;
using System.Collections;

public class TestingGameController : GameController {
	public override void Awake() {
		base.Awake();
	}

	public override IEnumerator Start () {
		return base.Start();
	}
}

/*
 * Holds one checkpoint button variant's cost label and its cost and free objects, which
 * ContinuePopup switches between.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckpointButtonReferences : MonoBehaviour {

	public Text checkpointCostText;
	public GameObject costObject;
	public GameObject freeObject;
}

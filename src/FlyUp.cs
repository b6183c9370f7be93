/*
 * Pooled animation of sprites flying from a world or canvas position to a UI target. Start creates
 * numberOfBufferImages copies of the prefab. Each request takes the first free copy, scales it
 * along sizeAnim and moves it toward the FlyUpTargets of the requested type over flyUpTime
 * seconds, then returns it to the pool. Requests made while every copy is in flight are dropped.
 * The static Instance points at the most recently enabled FlyUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlyUp : MonoBehaviour
{
	[SerializeField]
	private GameObject flyUpImages;

	[SerializeField]
	private float flyUpTime = 0.3f;

	[SerializeField]
	private int numberOfBufferImages = 10;	

	[SerializeField]
	private bool flyUpFromCanvas;

	public Sprite coinSprite;
	public Sprite pointSprite;
	
	private Camera cam;
	/// <summary>
	/// Copies move between these two lists as they start and finish flying; OnDisable moves all
	/// in-flight copies back to the free list.
	/// </summary>
	private List<GameObject> freeGameObjects = new List<GameObject>();
	private List<GameObject> usedGameObjects = new List<GameObject>();

	[SerializeField]
	private AnimationCurve sizeAnim;

	
	private FlyUpTargets[] targets;

	public static FlyUp Instance
	{
		get
		{
			return instance;
		}
	}

	static FlyUp instance;
    public Canvas canvas;

    private void OnEnable()
    {
        instance = this;
    }

    void Start()
    {
		

		for (int i = 0; i < numberOfBufferImages; i++)
		{
			freeGameObjects.Add(Instantiate(flyUpImages, this.transform));
		}
		// Targets are collected once here, so FlyUpTargets created later are never found by
		// TargetPosition.
		targets = FindObjectsOfType<FlyUpTargets>();


        canvas = GetComponentInParent<Canvas>();

		if (!flyUpFromCanvas)
		{
			// World-space starts need the game camera, so GameController.Instance must exist by
			// this Start unless flyUpFromCanvas is set.
			cam = GameController.Instance.cameraController.gameCamera;
		}
	}

	private void OnDisable()
	{
		foreach (var item in usedGameObjects)
		{
			StopAllCoroutines();
			freeGameObjects.Add(item);
			item.GetComponent<Image>().enabled = false;
		}
		usedGameObjects.Clear();
	}

	public void UseFlyUpObject(Sprite sprite, Vector2 startPos, FlyUpTypes targetType)
	{
		Vector2 screenStart = Vector2.zero;
		if (!flyUpFromCanvas)
		{
			// Screen pixels are divided by the canvas scale factor to get canvas units; at scale
			// factor 2 a screen point (400, 300) becomes (200, 150), which is then used as the
			// anchored position.
			screenStart = cam.WorldToScreenPoint(startPos) / canvas.scaleFactor;
		}
		else
		{
			screenStart = startPos;

		}
		StartCoroutine(FlyUpItem(sprite, screenStart, targetType));
	}

	IEnumerator FlyUpItem(Sprite sprite, Vector2 startPos, FlyUpTypes targetType)
	{
		if (freeGameObjects.Count > 0)
		{
			freeGameObjects[0].SetActive(true);
			Image img = freeGameObjects[0].GetComponent<Image>();
			// OnDisable switches the image off when it takes it back in flight.
			img.enabled = true;
			img.sprite = sprite;

			GameObject go = freeGameObjects[0];
			usedGameObjects.Add(go);
			freeGameObjects.Remove(go);
			float progress = 0;

			RectTransform rt = go.GetComponent<RectTransform>();
			rt.anchoredPosition = startPos;
			go.transform.localScale = Vector2.one;

			Vector3 startWorldPosition = go.transform.position;


			// Progress grows by deltaTime / flyUpTime each frame; with flyUpTime 0.3 at 60 frames
			// per second that is about 0.056 per frame, so about 18 frames.
			while (progress < 1)
			{
				progress += Time.deltaTime / flyUpTime;

				var animValue = sizeAnim.Evaluate(progress);
				rt.localScale = new Vector3(animValue, animValue, 1);
				
				// The target position is read every frame, so a moving target is followed; the
				// lerp factor is capped at 1 because the last step can overshoot.
				rt.position = Vector2.Lerp(startWorldPosition, TargetPosition(targetType), Mathf.Min(1f, progress));
				yield return null;
			}

			freeGameObjects.Add(go);
			usedGameObjects.Remove(go);
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the position of the first target with the matching type, or the world origin when
	/// there is none.
	/// </summary>
	public Vector3 TargetPosition(FlyUpTypes type)
	{
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i].Type == type)
			{
				return targets[i].GetComponent<RectTransform>().position;
			}
		}
		return Vector3.zero;
	} 
}

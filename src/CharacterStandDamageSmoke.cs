using UnityEngine;
using System.Collections;

/// <summary>
/// 敵ユニットの立ち絵に表示する破壊エフェクト.
/// </summary>
public class CharacterStandDamageSmoke : MonoBehaviour 
{
    /// <summary>
    /// The par back smoke.
    /// </summary>
	[SerializeField]
	private ParticleSystem parBackSmoke = null;

    /// <summary>
    /// The par back spark.
    /// </summary>
	[SerializeField]
	private ParticleSystem parBackSpark = null;

    /// <summary>
    /// The par front smoke.
    /// </summary>
	[SerializeField]
	private ParticleSystem parFrontSmoke = null;

    /// <summary>
    /// The par front spark.
    /// </summary>
	[SerializeField]
	private ParticleSystem parFrontSpark = null;

    /// <summary>
    /// The back smoke renderer.
    /// </summary>
	private Renderer backSmokeRenderer = null;

    /// <summary>
    /// The back spark renderer.
    /// </summary>
	private Renderer backSparkRenderer = null;

    /// <summary>
    /// The front smoke renderer.
    /// </summary>
	private Renderer frontSmokeRenderer = null;

    /// <summary>
    /// The front spark renderer.
    /// </summary>
	private Renderer frontSparkRenderer = null;

    /// <summary>
    /// whether initialized or not.
    /// </summary>
	private bool isInitialized = false;

    /// <summary>
    /// The destroy wait time.
    /// </summary>
	[SerializeField]
	private float destroyWaitTime = 7f;

    /// <summary>
    /// The destroy wait routine.
    /// </summary>
    private IEnumerator destroyWaitRoutine = null;


    /// <summary>
    /// Initialize.
    /// </summary>
	private void Initialize()
	{
		// Renderers are cached on first use. All four particle fields must be assigned, or this
		// throws.
		backSmokeRenderer = parBackSmoke.GetComponent<Renderer>();
		backSparkRenderer = parBackSpark.GetComponent<Renderer>();
		frontSmokeRenderer = parFrontSmoke.GetComponent<Renderer>();
		frontSparkRenderer = parFrontSpark.GetComponent<Renderer>();

		isInitialized = true;
	}


    /// <summary>
    /// Gets the top order.
    /// </summary>
    /// <returns>The top order.</returns>
    public int GetTopOrder()
    {
        if (!isInitialized) {
            // Before initialization there are no renderers to read, so 0 is returned.
            return 0;
        }

        return frontSparkRenderer.sortingOrder;
    }


    /// <summary>
    /// Sets the sort with base renderer.
    /// </summary>
    /// <param name="baseRenderer">Base renderer.</param>
	public void SetSortWithBaseRenderer(Renderer baseRenderer)
	{
		if (!isInitialized) {
            Initialize();
        }

        int layerID = baseRenderer.sortingLayerID;
        int baseOreder = baseRenderer.sortingOrder;

        backSmokeRenderer.sortingLayerID = layerID;
        backSparkRenderer.sortingLayerID = layerID;
        frontSmokeRenderer.sortingLayerID = layerID;
        frontSparkRenderer.sortingLayerID = layerID;

        // The effects sit around the base renderer: back smoke at -2, back spark at -1, front
        // smoke at +1 and front spark at +2. For example, a base order of 10 gives 8, 9, 11 and
        // 12.
        backSmokeRenderer.sortingOrder = baseOreder-2;
        backSparkRenderer.sortingOrder = baseOreder-1;
        frontSmokeRenderer.sortingOrder = baseOreder+1;
        frontSparkRenderer.sortingOrder = baseOreder+2;
	}


    /// <summary>
    /// Sets the delay destroy.
    /// </summary>
	public void SetDelayDestroy()
	{
        if (!isInitialized) {
            Initialize();
        }

        // Turning off looping lets the current particles finish, so they fade out rather than
        // vanish before the object is destroyed.
        parBackSmoke.loop = false;
        parBackSpark.loop = false;
        parFrontSmoke.loop = false;
        parFrontSpark.loop = false;

        // Repeated calls start only one destroy coroutine.
        if (destroyWaitRoutine != null) {
            return;
        }

        destroyWaitRoutine = WaitDestroy();
        StartCoroutine(destroyWaitRoutine);
	}


    /// <summary>
    /// Wait to destroy.
    /// </summary>
    /// <returns>The destroy.</returns>
	private IEnumerator WaitDestroy()
    {
        yield return new WaitForSeconds(destroyWaitTime);
        // Guards against the object already being destroyed while the wait was running.
        if (this != null && gameObject != null) {
            Destroy(gameObject);
        }
    }


}

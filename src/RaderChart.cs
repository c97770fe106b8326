using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  基礎5角形を元にレーダーチャートを描画する
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class RaderChart : CustomBehaviour {
	/// <summary>
	/// 表示するQuad
	/// </summary>
	[SerializeField] MeshFilter meshFilter;

	/// <summary>
	/// 表示に使われる頂点
	/// </summary>
	private Vector3[] verticsArray;
	/// <summary>
	/// 表示に使われる頂点の結合方法
	/// </summary>
	private int[] trianglesArray;

	/// <summary>
	/// 頂点の数
	/// </summary>
	int verticsCount;
	/// <summary>
	/// ステータス配列
	/// </summary>
	int[] statusValues;

	/// <summary>
	/// ステータスの最大値
	/// </summary>
	[SerializeField] float maxValue = 400f;
	/// <summary>
	/// 最大の大きさ
	/// </summary>
	[SerializeField] float dispMaxSize = 400f;

	[SerializeField]
	[Header("DispStatus")]
	List<Text> lblStatusList = new List<Text>();
    /// <summary>
    /// パワーのRank表記
    /// </summary>
    [SerializeField] Text lblPower;
    /// <summary>
    /// ランクアイコン
    /// </summary>
    [SerializeField] Image imgRank;
    /// <summary>
    /// ランクの文字
    /// </summary>
    [SerializeField] Text LabelRank;

	string[] rankPaths = new string[] {
		string.Empty,
		"Images/Common/Icon/TotalPower/valuation_s",
		"Images/Common/Icon/TotalPower/valuation_a",
		"Images/Common/Icon/TotalPower/valuation_b",
		"Images/Common/Icon/TotalPower/valuation_c",
		"Images/Common/Icon/TotalPower/valuation_d",
		"Images/Common/Icon/TotalPower/valuation_e"
	};

	/// <summary>
	/// ステータス配列から頂点を設定する
	/// </summary>
	/// <param name="values"></param>
	public void SetParams(int[] values) {
		statusValues = values;
		// The vertex count equals the number of values, so the polygon has as many corners as
		// there are stats; an empty array yields only the centre vertex and no triangles.
		verticsCount = statusValues.Length;
		var listVertics = new List<Vector3>();
		var listTriangles = new List<int>();
		listVertics.Add(Vector3.zero);

		for (int i = 0; i < verticsCount; i++) {
			// Angles start at 90 degrees and step clockwise by 360/n, shifted by one step, so
			// index 1 sits at the top; with 5 values index 0 sits 72 degrees to the left of top.
			float rad = (90 - 360f / verticsCount * (i - 1)) * Mathf.Deg2Rad;
			// The 0.5 factor halves the scaled length, so a value at or above maxValue reaches
			// dispMaxSize/2 from the centre, e.g. 200 units with the defaults.
			float xPos = Mathf.Cos(rad) * 0.5f * GetVolume(statusValues[i]);
			float yPos = Mathf.Sin(rad) * 0.5f * GetVolume(statusValues[i]);
			listVertics.Add(new Vector3(xPos, yPos));

			listTriangles.Add(0);
			listTriangles.Add(i + 1);
			// Each triangle fans from the centre; the last one wraps back to vertex 1 to close the
			// polygon.
			listTriangles.Add(i == verticsCount - 1 ? 1 : i + 2);
		}
        verticsArray = listVertics.ToArray();
		trianglesArray = listTriangles.ToArray();
	}

	/// <summary>
	/// ステータス配列とステータス最大値を設定する
	/// </summary>
	/// <param name="values"></param>
	/// <param name="maxVal"></param>
	public void SetParams(int[] values, int maxVal) {
		maxValue = maxVal;
		SetParams(values);
	}

	/// <summary>
	/// 頂点の位置調整を行った値を返す
	/// </summary>
	/// <param name="val"></param>
	/// <returns></returns>
	float GetVolume(float val) {
		// Values above maxValue are clamped to dispMaxSize; e.g. 200 with max 400 and size 400
		// gives 200. maxValue of zero divides by zero for values not above it.
		return val > maxValue ? dispMaxSize : val / maxValue * dispMaxSize;
	}

	/// <summary>
	/// グラフの最大値を変更する
	/// </summary>
	/// <param name="maxVal"></param>
	public void ChangeChartMaxRange(int maxVal) {
		// Only the vertices are rebuilt; the triangle indices from SetParams stay valid because
		// the vertex count is unchanged, so SetParams must have run first.
		maxValue = maxVal;
		var listVertics = new List<Vector3>();
		listVertics.Add(Vector3.zero);
		for (int i = 0; i < verticsCount; i++) {
			float rad = (90 - 360f / verticsCount * (i - 1)) * Mathf.Deg2Rad;
			float xPos = Mathf.Cos(rad) * 0.5f * GetVolume(statusValues[i]);
			float yPos = Mathf.Sin(rad) * 0.5f * GetVolume(statusValues[i]);
			listVertics.Add(new Vector3(xPos, yPos));
		}
		verticsArray = listVertics.ToArray();
	}

	/// <summary>
	/// 即座にチャートを描画
	/// </summary>
	public void CreateChart() {
		var mesh = new Mesh();
		mesh.vertices = verticsArray;
		mesh.triangles = trianglesArray;
		meshFilter.mesh = mesh;
	}

	/// <summary>
	/// アニメーション付きで描画
	/// </summary>
	/// <param name="seconds"></param>
	public void CreateChartWithAnim(float seconds = 1.0f) {
		StartCoroutine(AsyncCreateChartWithAnim(seconds));
	}

	/// <summary>
	/// アニメーション付きで描画
	/// </summary>
	/// <param name="seconds"></param>
	public System.Collections.IEnumerator AsyncCreateChartWithAnim(float seconds) {
		var mesh = new Mesh();
		mesh.vertices = verticsArray;
		mesh.triangles = trianglesArray;

		// メッシュフィルターにメッシュを登録します
		meshFilter.mesh = mesh;

		float normalizedTime = 0;
		verticsCount = statusValues.Length;
		// normalizedTime grows by the fraction of the duration each frame; the loop ends before
		// reaching 1, so the final frame shows slightly less than the full size.
		while ((normalizedTime += Time.deltaTime / seconds) < 1f) {
            for (int i = 0; i < verticsCount; i++) {
                float rad = (90 - 360f / verticsCount * (i - 1)) * Mathf.Deg2Rad;
                float xPos = normalizedTime * (Mathf.Cos(rad) * 0.5f * GetVolume(statusValues[i]));
                float yPos = normalizedTime * (Mathf.Sin(rad) * 0.5f * GetVolume(statusValues[i]));
                // As in SetParams, the centre is 0 and stats start at 1.
                verticsArray[i + 1] = new Vector2(xPos, yPos);
            }
            // Keeps the centre vertex at the origin each frame.
            verticsArray[0] = Vector3.zero;

			mesh.vertices = verticsArray;
            meshFilter.mesh = mesh;
            yield return null;
        }
		yield break;
	}

	/// <summary>
	/// 表示パラメータを設定
	/// </summary>
	/// <param name="status"></param>
	public void SetDispStatus(int[] status) {
        // lblStatusList must hold at least as many labels as the status count, or indexing throws.
        for (int i = 0; i < status.Length; i++) {
            lblStatusList[i].text = status[i].ToString();
        }
	}

	/// <summary>
	/// 表示パラメータを設定
	/// </summary>
	/// <param name="status"></param>
	public void SetDispStatus(List<int> status) {
        for (int i = 0; i < status.Count; i++) {
            lblStatusList[i].text = status[i].ToString();
        }
	}

	/// <summary>
	/// パワーを記入
	/// </summary>
	/// <param name="pow"></param>
	public void SetDispPower(int pow) {
		lblPower.text = pow.ToString();
	}

	/// <summary>
	/// パワーを記入(文字)
	/// </summary>
	/// <param name="pow"></param>
	public void SetDispPower(string pow) {
		lblPower.text = pow;
	}

	/// <summary>
	/// ランクのアイコンを変更する
	/// </summary>
	/// <param name="rank"></param>
	public void SetRank(int rank)
	{
		if (imgRank == null)
		{
			return;
		}
		// The int rank maps onto PowerRank, where 1 to 6 match the non-empty paths in rankPaths; 0
		// and out-of-range values hide the icon and label.
		switch ((PowerRank)rank)
		{
			case PowerRank.S:
			case PowerRank.A:
			case PowerRank.B:
			case PowerRank.C:
			case PowerRank.D:
			case PowerRank.E:
				imgRank.enabled = true;
				LabelRank.enabled = true;
				// rankPaths is indexed by the same int, so its order must follow the PowerRank
				// order.
				imgRank.sprite = Resources.Load<Sprite>(rankPaths[rank]);
				break;
			default:
				imgRank.enabled = false;
				LabelRank.enabled = false;
				break;
		}
	}

	private enum PowerRank
	{
		None,
		S,
		A,
		B,
		C,
		D,
		E
	}
}

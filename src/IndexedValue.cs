/// <summary>
/// 値とその位置の組. LINQのSelect((v, i) => ...)で並びを書き戻すときに使う.
/// </summary>
public class IndexedValue<T0, T1>
{
	#region Property
	/// <summary>
	/// 値.
	/// </summary>
	public T0 Value { get; private set; }

	/// <summary>
	/// 位置.
	/// </summary>
	public T1 Index { get; private set; }
	#endregion // Property

	#region Method
	public IndexedValue(T0 value, T1 index)
	{
		Value = value;
		Index = index;
	}
	#endregion // Method
}

namespace Quarotor.Common.Network
{
	/// <summary>
	/// Generic wrapper that pairs a typed value with a string parameter.
	/// </summary>
	public class GeneralJsonClass<T>
	{
		public T gen { get; set; }
		public string param { get; set; }
	}

	/// <summary>
	/// Common request body. param carries the per-request payload; EmptyPostParam fills it when a
	/// request needs none.
	/// </summary>
	public class GeneralPostParam<T>
	{
		public string pid { get; set; }

		/// <summary>
		/// 0:android 1:iphone
		/// </summary>
		/// <value>The pf.</value>
		public int pf { get; set; }
        public string ver { get; set; }
		public string gsid { get; set; }
		public string hcd { get; set; }

		/// <summary>
		/// True: Development Mode
		/// </summary>
		/// <value><c>true</c> if sp; otherwise, <c>false</c>.</value>
		public bool sp { get; set; }

		public T param;
	}

	public class EmptyPostParam
	{
	}

    public class GeneralResponsParam
    {
        public Api_Res api_res { get; set; }
    }
    /// <summary>
    /// Status code and message carried under api_res in GeneralResponsParam.
    /// </summary>
    public class Api_Res
    {
        public int code { get; set; }
        public string msg { get; set; }
	}
}

using UnityEngine;

namespace Quarotor.Foundation
{
	/// <summary>
	/// シングルトンなMonoBehaviour.
	/// Instance finds the one live instance of T in the loaded objects and keeps it until it is
	/// destroyed; it creates none. Derived classes may read and set the kept instance directly.
	/// </summary>
	public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
	{
		#region Member
		/// <summary>
		/// 保持しているインスタンス.
		/// </summary>
		protected static T instance;
		#endregion // Member

		#region Property
		/// <summary>
		/// 唯一のインスタンス. Null, with an error logged, when none is live.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
					if (instance == null)
					{
						DebugEx.LogError(typeof(T).Name + " is nothing.");
					}
				}
				return instance;
			}
		}
		#endregion // Property
	}
}
